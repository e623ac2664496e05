/*
 * Holds a user's permission names and starts as an empty list.
 */
using System.Collections.Generic;

namespace solnono.ObjectModel.Permission
{
    public class PermissionDTO
    {
        public List<string> perms { get; set; } = new List<string>();
    }
}
