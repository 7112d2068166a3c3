using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Assets.Scripts.Communication.Cloud
{
    /// <summary>
    /// Calls that need no sign-in: the server's status and clock.
    /// </summary>
    public static class CloudServiceUnAuth
    {
        public const string SERVER_STATUS_LAMBDA_NAME = "server_status";

        /// <summary>
        /// Raised with each status the server answers, so the app's clock can follow the server's.
        /// </summary>
        public static event System.Action<ServerStatusModel> ServerStatusReceived;

        public class ServerStatusModel
        {
            public string Status;
            public long ServerTimeMs;
            /// <summary>
            /// Server clock minus the client clock sent with the request, in milliseconds.
            /// </summary>
            public long OffsetMs;
        }

        /// <summary>
        /// Status 200 with the server's answer, or the failure code and reason.
        /// </summary>
        public static Task<ResponseDto<ServerStatusModel>> GetServerStatusAsync(long clientEpochMs)
        {
            var tcs = new TaskCompletionSource<ResponseDto<ServerStatusModel>>();
            LambdAuthLogin.InvokeLambdaUnAuth(SERVER_STATUS_LAMBDA_NAME, JsonConvert.SerializeObject(new { ClientTimeMs = clientEpochMs }),
                json =>
                {
                    var status = JsonConvert.DeserializeObject<ServerStatusModel>(json);
                    // Observers first, so the clock is set before the awaiting caller goes on.
                    ServerStatusReceived?.Invoke(status);
                    tcs.TrySetResult(new ResponseDto<ServerStatusModel> { status = 200, data = status });
                },
                (code, reason) => tcs.TrySetResult(new ResponseDto<ServerStatusModel> { status = code, message = reason }));
            return tcs.Task;
        }
    }
}
