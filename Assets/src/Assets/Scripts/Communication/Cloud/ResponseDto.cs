namespace Assets.Scripts.Communication.Cloud
{
    /// <summary>
    /// A service answer: data on success; status, message and error when it failed.
    /// </summary>
    public class ResponseDto<T>
    {
        public T data;
        public int status;
        public string message;
        public ErrorResponse error;

        public class ErrorResponse
        {
            public string stack;
            public string message;
        }
    }
}
