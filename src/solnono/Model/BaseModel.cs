/*
 * Base for bindable models, plus the shape of login replies: BaseResponse carries success and
 * errorMessage, and LoginDTO adds company and user identity.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace solnono.Model
{
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged every time, even when the new value equals
        /// the old one.
        /// </summary>
        protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            OnPropertyChanged(propertyName);
        }
    }

    public class BaseResponse
    {
        public bool success { get; set; }
        public string errorMessage { get; set; }
    }

    public class LoginDTO : BaseResponse
    {
        public int companyId { get; set; }
        public string companyName { get; set; }
        public string userId { get; set; }
        public string userName { get; set; }
    }
}
