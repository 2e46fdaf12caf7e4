/*
 * Wraps a user banner, reading its action type from param_1 and, for scene-path banners, a scene
 * path from param_2.
 */
using System;
using Master.Entity;
using Network.Api;

namespace Game.Model.Proxy
{
    public class UserBannerProxy
    {
        UserBanner userBanner;

        public UserBannerProxy(UserBanner userBanner)
        {
            this.userBanner = userBanner;
        }
        public string asset_id
        {
            get
            {
                return this.userBanner.asset_id;
            }
        }
        public BannerActionType type
        {
            get
            {
                BannerActionType assetType;
                // Enum.TryParse accepts a member name or a numeric string; anything else,
                // including null, gives INVALID.
                if (Enum.TryParse(this.userBanner.param_1, out assetType))
                {
                    return assetType;
                }
                return BannerActionType.INVALID;
            }
        }

        public string scenePath
        {
            get
            {
                // Other banner types return an empty string.
                if (type == BannerActionType.SCENE_PATH)
                {
                    return this.userBanner.param_2;
                }
                return string.Empty;
            }
        }
    }
}
