// Stand-in for the knowledge-base client's status of an answer.
namespace UMKBCoreAPI.Models.Api.Responses
{
    /// <summary>
    /// Status of an answer: Code "200" when it succeeded, else an HTTP-like error code.
    /// </summary>
    public class Alert
    {
        public string Code { get; set; }

        public string Level { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// A success status with the given message; the flag and the number are accepted without effect.
        /// </summary>
        public static Alert GetCode200(string message, bool flag, int number)
        {
            return new Alert { Code = "200", Level = "info", Message = message };
        }
    }
}
