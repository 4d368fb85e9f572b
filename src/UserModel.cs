/*
 * Serializable user model: role data plus a deform item list, starting empty.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class UserModel
{
    public RoleData roleData;
    public List<DeformItem> deformItems = new List<DeformItem>();

}
