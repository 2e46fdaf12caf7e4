using System.Linq;
using Network.Api;
using Network.Http;
using Network.Util;
using Xunit;

namespace Game.Tests
{
    public class NetworkTests
    {
        [Fact]
        public void SignupSigninAndMasterGetFillTheMasterTables()
        {
            Fresh.Player();
            var server = Fresh.Server();

            {
                var signup = Fresh.Send(new SignupRequest("test-device"));
                Assert.False(signup.IsError());
                var signin = Fresh.Send(new SigninRequest(signup.GetResponse().auth_code));
                Assert.False(signin.IsError());
                Assert.NotNull(signin.GetResponse().user_data.user);
                // The header is static, so this session id goes with every later request,
                // including the master fetch.
                RpcHttpClient.RequestHeader.session_id = signin.GetResponse().session_id;

                var master = Fresh.Send(new MasterGetRequest());
                Assert.False(master.IsError());
                Assert.True(master.GetResponseHeader().compressed); // the body came LZ4-compressed
                Master.Util.Loader.Load(master.GetResponse().data);
                Assert.NotEmpty(Master.Units.List);
                // Load must fill the id lookup as well as the list.
                Assert.Equal(Master.Units.List[0], Master.Units.GetById(Master.Units.List[0].id));
            }

        }

        [Fact]
        public void RequestWithoutSessionGetsTheServersError()
        {
            Fresh.Player();
            var server = Fresh.Server();

            {
                // A made-up id overrides any session an earlier test left in the static header.
                RpcHttpClient.RequestHeader.session_id = "no-such-session";
                var master = Fresh.Send(new MasterGetRequest());
                Assert.True(master.IsError());
                // The server's rejection must be classed as an application error, not a transport
                // failure.
                Assert.Equal(HttpErrorType.ApplicationError, master.GetError().HttpErrorType);
            }

        }

        [Theory]
        [InlineData(SerializeType.MsgPackCliArray)]
        [InlineData(SerializeType.MsgPackCliMap)]
        public void ResponseClassesRoundTripInBothLayouts(SerializeType layout)
        {
            var response = new QuestEndResponse();
            response.deck_id = 4;
            response.drop_rewards = new[] { new RewardItem(2, 7, 3) };
            response.trial_rewards = new[] { new RewardItems { new RewardItem(1, 5, 9) } };
            var back = QuestEndResponse.UnPack(SerializationUtil.Pack(response, layout), layout);
            var item = back.drop_rewards.Single();
            Assert.Equal((2, 7, 3), (item.type, item.id, item.num));
            Assert.Equal(9, back.trial_rewards[0][0].num);
            Assert.Equal(4, back.deck_id);
            // user_data was never set, so it must come back null.
            Assert.Null(back.user_data);
        }
    }
}
