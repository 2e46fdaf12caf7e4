/*
 * Wraps a unit's role id, exposing it as a RoleIconType and as its UnitRole master row, whose icon
 * name it returns; each read looks the row up again.
 */
using System;
using Network.Api;
using Master;

namespace Game.Model.Proxy
{
    public class UnitRoleProxy : IRoleProxy
    {
        private int _role_id;

        public UnitRoleProxy(int _role_id)
        {
            this._role_id = _role_id;
        }
        public RoleIconType roleIconType
        {
            get
            {
                // Enum.ToObject accepts any integer, so a role id with no named member still
                // yields a RoleIconType value.
                return (RoleIconType)Enum.ToObject(typeof(RoleIconType), this._role_id);
            }
        }
        public string icon_name
        {
            get
            {
                return this.unitRole.icon_name;
            }
        }
        public Master.Entity.UnitRole unitRole
        {
            get
            {
                return Master.UnitRoles.GetById(_role_id);
            }
        }
        
    }
}
