/*
 * Keeps the auth code returned by a sign-up response.
 */
using DG.Tweening.Core;
using Network.Api;

namespace Game.Model.Proxy
{
    public class SignUpProxy
    {
        public string auth_code;

        public SignUpProxy(SignupResponse response)
        {
            auth_code = response.auth_code;
        }
    }
}
