/*
 * Shows a role icon whose sprite name comes from a role proxy. Each Create overload loads the
 * prefab from Resources, instantiates it and calls Init. The unit and character overloads wrap
 * role_id in a UnitRoleProxy so that every path reaches Init(IRoleProxy), which parents, scales,
 * sets the depth and calls UpdateIcon. The UpdateIcon overloads turn their input into a proxy the
 * same way, with items using ItemRoleProxy, and set the sprite from icon_name.
 */
using UnityEngine;
using Engine.Platforms.Unity;
using Game.Model.Proxy;

namespace Game.Scene.UI
{
    public class RoleIconView : MonoBehaviour
    {
        [SerializeField] private UISprite _icon;
        private int _depth;
        /// <summary>
        /// The proxy used most recently, replaced on every Init or UpdateIcon call.
        /// </summary>
        private IRoleProxy _roleProxy;

        public static RoleIconView Create(Master.Entity.Unit unit, Transform parent, int depth=0, float scale=1f)
        {
            RoleIconView source = (Resources.Load("Scene/UI/RoleIconView") as GameObject).GetComponent<RoleIconView>();
            RoleIconView component = Instantiate(source);
            component.Init(unit, parent, depth, scale);
            return component;
        }
        public static RoleIconView Create(CharacterProxy proxy, Transform parent, int depth = 0, float scale = 1f)
        {
            RoleIconView source = (Resources.Load("Scene/UI/RoleIconView") as GameObject).GetComponent<RoleIconView>();
            RoleIconView component = Instantiate(source);
            component.Init(proxy, parent, depth, scale);
            return component;
        }
        public static RoleIconView Create(IRoleProxy roleProxy, Transform parent, int depth = 0, float scale = 1f)
        {
            RoleIconView source = (Resources.Load("Scene/UI/RoleIconView") as GameObject).GetComponent<RoleIconView>();
            RoleIconView component = Instantiate(source);
            component.transform.ResetTo(parent);
            component.Init(roleProxy, parent, depth, scale);
            return component;
        }

        /// <summary>
        /// Turns the unit's role_id into a proxy so it shares the IRoleProxy path.
        /// </summary>
        void Init(Master.Entity.Unit unit, Transform parent, int depth, float scale)
        {
            _roleProxy = new UnitRoleProxy(unit.role_id);
            Init(_roleProxy, parent, depth, scale);
        }

        void Init(CharacterProxy proxy, Transform parent, int depth, float scale)
        {
            _roleProxy = new UnitRoleProxy(proxy.role_id);
            Init(_roleProxy, parent, depth, scale);
        }

        /// <summary>
        /// Parenting comes before scaling, so the scale is applied as a local scale under the new
        /// parent. The depth goes to the icon sprite, which sets its draw order among NGUI widgets.
        /// </summary>
        void Init(IRoleProxy roleProxy, Transform parent, int depth, float scale)
        {
            transform.ResetTo(parent);
            transform.localScale = Vector3.one * scale;

            _depth = depth;
            _icon.depth = _depth;
            UpdateIcon(roleProxy);
        }

        
        /// <summary>
        /// Both this overload and the character overload wrap role_id in a new UnitRoleProxy on
        /// every call.
        /// </summary>
        public void UpdateIcon(Master.Entity.Unit unit)
        {
            _roleProxy = new UnitRoleProxy(unit.role_id);
            UpdateIcon(_roleProxy);
        }

        public void UpdateIcon(CharacterProxy proxy)
        {
            _roleProxy = new UnitRoleProxy(proxy.role_id);
            UpdateIcon(_roleProxy);
        }

        public void UpdateIcon(IRoleProxy roleProxy)
        {
            _roleProxy = roleProxy;
            _icon.spriteName = _roleProxy.icon_name;
        }

        /// <summary>
        /// Items go through ItemRoleProxy instead of a role_id, but the sprite still comes from
        /// icon_name.
        /// </summary>
        public void UpdateIcon(Master.Entity.Item item)
        {
            _roleProxy = new ItemRoleProxy(item);
            _icon.spriteName = _roleProxy.icon_name;
        }

        void Start()
        {
            
        }
    }
}
