/*
 * Keeps the user data returned by a sign-in response.
 */
using DG.Tweening.Core;
using Network.Api;

namespace Game.Model.Proxy
{
    public class SignInProxy
    {

        public UserData userData;

        public SignInProxy(SigninResponse response)
        {
            userData = response.user_data;
        }
    }
}
