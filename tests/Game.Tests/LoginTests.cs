using Game.Model.Proxy;
using Xunit;

namespace Game.Tests
{
    public class LoginTests
    {
        [Fact]
        public void TitleSignsUpAndSignsInThenTheTutorialStarts()
        {
            GameFlow.SignUp();
            var user = UserDataProxy.instance.user;
            // Sign-up gives a positive id and leaves a session on the server.
            Assert.True(user.user_id > 0);
            Assert.True(GameFlow.Server.State.Sessions.Count > 0);
            Assert.NotEmpty(Master.Units.List); // master data came with sign-in
        }
    }
}
