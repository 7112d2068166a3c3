using System;
using QUARAREL.Device.Communication.Common.Responses;

namespace QuabeRix.Mediation.Response
{
    /// <summary>
    /// ResponseDTO design to be user in android bluetooth native inter-operation method calls.
    /// </summary>
    /// <remarks>Used to wrap the following <c>IResponseDTO</c> Objects<br></br>
    /// <ul>
    /// <li><see cref="IResponseDTO"/></li>
    /// <li><see cref="IDeviceResponse"/></li>
    /// </ul>
    /// </remarks>
    internal class ResponseAdapter : IResponseDTO, IDeviceResponse, quaritor.Neptune.IResponseDTO
    {
        /// <summary>
        /// Flag for connection attempt result.
        /// </summary>
        /// <value>A <c>bool</c> that is set to true if the device was able to be successfully connected to.
        /// </value>
        public bool Success { get; set; }

        /// <summary>
        /// Error code upon connection attempt failure.
        /// </summary>
        /// <value>An <c>int</c> that is used to wrap the underlying error code during callback inter-operation.</value>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Error message information upon connection attempt failure.
        /// </summary>
        /// <value>A <c>string</c> value that is used to wrap retain the human readable string error information sent during inter-operation.
        /// </value>
        public string? ErrorMessage { get; set; }

        /// <summary>
        /// Values or object that wraps any exception information during connection attempt.
        /// </summary>
        /// <value>Any <c>Type</c> of <c>Exception</c> that is wrapped during connection attempt and connection inter-operation (as data sent, if any)</value>
        public Exception? Exception { get; set; }
    }
}
