/*
 * Sends UDS-style diagnostic requests (read or write data by identifier, request download or
 * upload, transfer data, transfer exit) to a dive computer over a SLIP-framed link, and turns the
 * replies into DiveCANResponse results. Every request goes through sendDCLinkMessageAsync, which
 * wraps the datagram in a DiveCANLinkMessage, rewrites its length field with datagramHack and
 * SLIP-encodes it. Every reply is read with readFrameAsync, decoded, parsed as a
 * DiveCANLinkMessage and dispatched on its first data byte, the service number. DownloadAsync and
 * UploadAsync chain these steps into a full transfer: one request, then numbered TransferData
 * blocks, then a transfer exit, stopping at the first failure. Send, read, decode and parse
 * failures come back with Success false. A negative response from the device comes back with
 * NegativeResponse set, usually with Success true, though DownloadAsync turns a negative reply to
 * its opening request into a failure.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CalraTo;
using Assets.Scripts.Communication.DeviceCommunication.DataLink;
using DiveCANNetwork.DiveCAN;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Helpers.SLIP;
using DiveCANNetwork.UDS;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.Transport;
namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.DiveCAN.Transport
{
    /// <summary>
    /// Holds no state: every member is static and each call builds its messages fresh. Each
    /// exchange takes the next frame returned by the link as its reply, and only the service byte
    /// ties that frame to the request, so exchanges on one link need to run one after another.
    /// </summary>
    public class DiveCANTransport
    {
        /// <summary>
        /// Error codes placed in DiveCANResponse.ErrorCode. Several share a value:
        /// NEGATIVE_RESPONSE_PARSE_FAIL and REQUEST_UPLOAD_RESPONSE_PARSE_FAIL are both 2, and
        /// UNKNOWN_SERVICE and TRANSFER_RESPONSE_PARSE_FAIL are both 4. The number alone therefore
        /// does not identify the failing step; the ErrorMessage text does.
        /// </summary>
        private const int UPLOAD_REQUEST_PROBLEM = 1;
        private const int NEGATIVE_RESPONSE_PARSE_FAIL = 2;
        private const int RESPONSE_PARSE_FAIL = 5;
        private const int REQUEST_UPLOAD_RESPONSE_PARSE_FAIL = 2;
        private const int REQUEST_TRANSFER_EXIT_RESPONSE_PARSE_FAIL = 3;
        private const int TRANSFER_RESPONSE_PARSE_FAIL = 4;
        private const int RDBI_RESPONSE_PARSE_FAIL = 3;
        private const int UNKNOWN_SERVICE = 4;

        /// <summary>
        /// Values for the dataFormat argument. UploadAsync switches to DATA_FORMAT_COMPRESSED
        /// handling only on an exact match with 0x10, and in that mode it stops after a block whose
        /// last byte is END_OF_COMPRESSED_DATA.
        /// </summary>
        public const int DATA_FORMAT_DEFAULT = 0x00;
        public const int END_OF_COMPRESSED_DATA = 0x00;
        public const int DATA_FORMAT_COMPRESSED = 0x10;

        
        /// <summary>
        /// Sends the read request from source 0xff with message type 0x00, then waits up to 10 s
        /// (10 * 1000 ms) for one reply frame through ExpectRdbiResponse. If the send fails, its
        /// error is returned and no frame is read.
        /// </summary>
        public static async Task<DiveCANResponse<ReadDataByIdentifierResponse>> SendRDBIAsync(int targetAddress, int rdbiNumber, IDiveComputerDataLink dataLink)
        {
            var rdbiMessage = new ReadDataByIdentifierMessage(rdbiNumber);
            var sendResult = await sendDCLinkMessageAsync(0xff, targetAddress, 0x00, rdbiMessage.DataGram, dataLink);
            if ( !sendResult.Success )
            {
                return new DiveCANResponse<ReadDataByIdentifierResponse>().PropagateErrorFrom(sendResult);
            }

            return await ExpectRdbiResponse(dataLink, 10 * 1000);
        }

        /// <summary>
        /// Same send-then-read pattern as SendRDBIAsync, but for a write request carrying data. The
        /// reply is interpreted by ExpectWdbiResponse with a 10 s timeout.
        /// </summary>
        public static async Task<DiveCANResponse<WriteDataByIdentifierResponse>> SendWDBIAsync(int targetAddress, int wdbiNumber, byte[] data, IDiveComputerDataLink dataLink)
        {
            var wdbiMessage = new WriteDataByIdentifierMessage(wdbiNumber, data);
            var sendResult = await sendDCLinkMessageAsync(0xff, targetAddress, 0x00, wdbiMessage.DataGram, dataLink);
            if ( !sendResult.Success )
            {
                return new DiveCANResponse<WriteDataByIdentifierResponse>().PropagateErrorFrom(sendResult);
            }

            return await ExpectWdbiResponse(dataLink, 10 * 1000);
        }

        /// <summary>
        /// Sends the write request and returns the link's send result unchanged. No reply frame is
        /// read or checked here.
        /// </summary>
        public static async Task<DataLinkSendResult> SendWDBIWithoutResponseAsync(int targetAddress, int wdbiNumber, byte[] data, IDiveComputerDataLink dataLink)
        {
            var wdbiMessage = new WriteDataByIdentifierMessage(wdbiNumber, data);
            return await sendDCLinkMessageAsync(0xff, targetAddress, 0x00, wdbiMessage.DataGram, dataLink);
        }

        /// <summary>
        /// Writes dataBytes to the device at memAddress. The sequence is RequestDownload, one
        /// TransferData per block, then RequestTransferExit; every step must succeed before the
        /// next starts. On success Response is true. progressBar is called before each block and
        /// onProgress after each acknowledged block.
        /// </summary>
        public static async Task<DiveCANResponse<bool>> DownloadAsync(int targetAddress, int dataFormat, uint memAddress,
            byte[] dataBytes, IDiveComputerDataLink dataLink, EventHandler<TransferProgressEventArgs> onProgress, Action<int, int> progressBar = null)
        {
            // Taken only so the final trace line can report how long the whole download took.
            var start = DateTime.Now;
            var requestDownloadMessage = new RequestDownloadMessage(dataFormat, memAddress, (uint)dataBytes.Length);
            var sendResult = await sendDCLinkMessageAsync(0xff, targetAddress, 0x00, requestDownloadMessage.DataGram, dataLink);

            if ( !sendResult.Success )
            {
                return new DiveCANResponse<bool>().PropagateErrorFrom(sendResult);
            }

            // The reply to the download request may take up to 25 s (25 * 1000 ms) to arrive.
            var requestDownloadResponseMessage = await ExpectRequestDownloadResponseAsync(dataLink, 25 * 1000);
            if ( !requestDownloadResponseMessage.Success )
            {
                return new DiveCANResponse<bool>().PropagateErrorFrom(requestDownloadResponseMessage);
            }

            // A negative reply to the download request ends the call as a failure with ErrorCode
            // 0x163, keeping the device's NegativeResponse for the caller.
            if ( requestDownloadResponseMessage.NegativeResponse != null )
            {
                return new DiveCANResponse<bool>()
                {
                    Success = false,
                    ErrorCode = 0x163,
                    ErrorMessage = "DOWNLOAD_REQUEST_NEGATIVE_RESPONSE",
                    NegativeResponse = requestDownloadResponseMessage.NegativeResponse
                };
            }

            // Each block carries two bytes fewer than the device's reported maximum. For example,
            // a MaxBlockLength of 258 gives blocks of 256 data bytes.
            int maxBlockLength = (int)requestDownloadResponseMessage.Response.MaxBlockLength - 2;
            int totalBytesSent = 0;
            // The first TransferData block is numbered 1, not 0.
            int transferBlockCounter = 1;
            while (totalBytesSent < dataBytes.Length)
            {
                // Reports bytes already sent before each block, so the first call is (0, length).
                // It is not called again after the last block.
                progressBar?.Invoke(totalBytesSent, dataBytes.Length);
                // Cuts the next slice from the current offset. With 600 bytes and 256-byte blocks
                // the slices are 256, 256 and 88 bytes; the short last slice ends the loop. With
                // an empty dataBytes the loop never runs and the transfer exit follows straight
                // after the download request.
                var blockToSend = dataBytes.Skip(totalBytesSent)
                    .Take(maxBlockLength).ToArray();
                var transferDataMessage = new TransferDataMessage(transferBlockCounter, blockToSend);

                // ConfigureAwait(true) resumes on the captured context, which keeps the progress
                // callbacks on the caller's context if it has one.
                var transferResponse = await sendDCLinkMessageAsync(0xff, targetAddress, 0x00, transferDataMessage.DataGram, dataLink)
                    .ConfigureAwait(true);
                if(!transferResponse.Success)
                {
                    LogManager.Trace($"Firmware update Failed in download async sendDCLinkMessage to download datagram: error message: '{transferResponse.ErrorCode}' '{transferResponse.ErrorMessage}'");
                    var sendErrorResponse = new DiveCANResponse<bool>().PropagateErrorFrom(transferResponse);
                    sendErrorResponse.ErrorMessage = sendErrorResponse.ErrorMessage + " (sendDCLinkMessage)";
                    return sendErrorResponse;
                }
                // Waits 25001 ms for the device's acknowledgement of this block before the next
                // block is sent.
                var transferDataResponse = await ExpectTransferDataResponseAsync(dataLink, 25 * 1000 + 1);
                if ( !transferDataResponse.Success )
                {
                    LogManager.Trace($"Firmware update Failed in download async ExpectTransferDataResponseAsync: error message: '{transferDataResponse.ErrorCode}' '{transferDataResponse.ErrorMessage}'");
                    var expectErrorResponse = new DiveCANResponse<bool>().PropagateErrorFrom(transferDataResponse);
                    expectErrorResponse.ErrorMessage = expectErrorResponse.ErrorMessage + " (ExpectTransferDataResponseAsync)";
                    return expectErrorResponse;
                }

                // A negative reply mid-transfer stops the loop with Success true, Response left
                // false and NegativeResponse set. No remaining blocks and no transfer exit are
                // sent, so callers must check NegativeResponse as well as Success.
                if ( transferDataResponse.NegativeResponse != null )
                {
                    return new DiveCANResponse<bool>() { NegativeResponse = transferDataResponse.NegativeResponse, Success = true };
                }

                // Advances by the actual slice length, so a short last block brings totalBytesSent
                // exactly to dataBytes.Length.
                totalBytesSent += blockToSend.Length;
                // Raised with a null sender and -1 as the first argument, after the block has been
                // acknowledged.
                onProgress?.Invoke(null, new TransferProgressEventArgs(-1, totalBytesSent, dataBytes.Length));

                // The block counter is one byte and wraps from 0xff to 0x00, not back to 1. Block
                // 255 is numbered 0xff, block 256 is 0x00 and block 257 is 0x01. The same rule is
                // used in UploadAsync.
                if ( transferBlockCounter == 0xff )
                {
                    transferBlockCounter = 0x00;
                }
                else
                {
                    transferBlockCounter++;
                }
            }

            // After last block is sent:
            var requestTransferExitMessage = new RequestTransferExitMessage(null);
            // Sent only after every block has been acknowledged, or straight away when dataBytes
            // is empty.
            var transferExitResponse = await sendDCLinkMessageAsync(0xff, targetAddress, 0x00, requestTransferExitMessage.DataGram, dataLink);
            if ( !transferExitResponse.Success )
            {
                return new DiveCANResponse<bool>().PropagateErrorFrom(transferExitResponse);
            }


            // Only the Success of the exit reply is checked; its parsed content is not inspected.
            var transferExitResponseMessage = await ExpectTransferExitResponseAsync(dataLink, 25 * 1000);
            if ( !transferExitResponseMessage.Success )
            {
                return new DiveCANResponse<bool>().PropagateErrorFrom(transferExitResponseMessage);
            }

            LogManager.Trace($"{DateTime.Now:HH:mm:ss.fff} Download to DC took {DateTime.Now - start} and sent {totalBytesSent} bytes. Expected to send {dataBytes.Length}");
            return new DiveCANResponse<bool>() { Success = true, Response = true };
        }

        /// <summary>
        /// Reads one frame within timeoutMs and hands it to ExpectedRequestDownloadResultProcess.
        /// </summary>
        private static async Task<DiveCANResponse<RequestDownloadResponse>> ExpectRequestDownloadResponseAsync(IDiveComputerDataLink dataLink, int timeoutMs)
        {
            var readResult = (await dataLink.readFrameAsync(timeoutMs));
            return ExpectedRequestDownloadResultProcess(readResult);
        }


        /// <summary>
        /// Turns a raw frame into a RequestDownload result. The frame is read, decoded with
        /// DiveCanResponseDecoder, parsed as a DiveCANLinkMessage and switched on its first data
        /// byte. It is public and takes a read result, so it also works on a frame obtained
        /// elsewhere.
        /// </summary>
        public static DiveCANResponse<RequestDownloadResponse> ExpectedRequestDownloadResultProcess(DataLinkReadResult<byte[]> readResult)
        {
            if ( !readResult.Success )
            {
                return new DiveCANResponse<RequestDownloadResponse>().PropagateErrorFrom(readResult);
            }

            var decodeDiveCanResponse = DiveCanResponseDecoder.DecodeDiveCanResponse(readResult.Data);
            if ( !decodeDiveCanResponse.Success )
            {
                return new DiveCANResponse<RequestDownloadResponse>().PropagateErrorFrom(decodeDiveCanResponse);
            }

            // Data[0] is the service number of the reply and chooses how the rest of Data is
            // parsed.
            var diveCanLinkMessage = DiveCANLinkMessage.Parse(decodeDiveCanResponse.Data);
            switch (diveCanLinkMessage.Data[0])
            {
                // The device refused the request. A parsed negative reply is returned with Success
                // true so the caller can inspect it; a null parse means the bytes were malformed.
                case NegativeResponse.NEGATIVE_RESPONSE_SERVICE_NUMBER:
                    var nResponseMessage = NegativeResponse.Parse(diveCanLinkMessage.Data);

                    if ( nResponseMessage == null )
                    {
                        return new DiveCANResponse<RequestDownloadResponse>()
                        {
                            Success = false,
                            ErrorCode = NEGATIVE_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] Error: Negative Response Parse fail."
                        };
                    }

                    return new DiveCANResponse<RequestDownloadResponse>() { Success = true, NegativeResponse = nResponseMessage };


                // A positive reply. A null from Parse means the payload did not match the expected
                // layout.
                case RequestDownloadResponse.SERVICE_NUMBER:
                    var requestDownloadResponse = RequestDownloadResponse.Parse(diveCanLinkMessage.Data);
                    if ( requestDownloadResponse == null )
                    {
                        return new DiveCANResponse<RequestDownloadResponse>()
                        {
                            Success = false,
                            ErrorCode = NEGATIVE_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] RequestDownloadResponseMessage format incorrect."
                        };
                    }

                    return new DiveCANResponse<RequestDownloadResponse>() { Success = true, Response = requestDownloadResponse };
            }

            // Reached for any service byte other than the two matched above, with the byte's
            // decimal value put into the message.
            return new DiveCANResponse<RequestDownloadResponse>()
            {
                Success = false,
                ErrorCode = UNKNOWN_SERVICE,
                ErrorMessage = $"[DiveCANTransport] Error: Unexpected ServiceMessage. RequestDownloadResponse [{diveCanLinkMessage.Data[0]}]"
            };
        }

        /// <summary>
        /// Reads memSize bytes (or a compressed stream) from the device at memAddress. The sequence
        /// is RequestUpload, repeated empty TransferData requests each answered with a block of
        /// data, then RequestTransferExit. On success Response holds the receive buffer.
        /// </summary>
        public static async Task<DiveCANResponse<byte[]>> UploadAsync(int targetAddress, int dataFormat,
            uint memAddress, uint memSize, IDiveComputerDataLink dataLink, EventHandler<TransferProgressEventArgs> onProgress)
        {
            var start = DateTime.Now;
            var requestUploadMessage = new RequestUploadMessage(dataFormat, memAddress, memSize);
            var sendResult = await sendDCLinkMessageAsync(0xff, targetAddress, 0x00, requestUploadMessage.DataGram, dataLink);

            if ( !sendResult.Success )
            {
                return new DiveCANResponse<byte[]>().PropagateErrorFrom(sendResult);
            }

            // The reply to the upload request may take up to 10 s.
            var requestUploadResponseMessage = await ExpectRequestUploadResponse(dataLink, 10 * 1000);
            if ( !requestUploadResponseMessage.Success )
            {
                return new DiveCANResponse<byte[]>().PropagateErrorFrom(requestUploadResponseMessage);
            }

            // A negative reply to the upload request is returned with Success true,
            // NegativeResponse set and ErrorCode taken from the device's ResponseCode. No blocks
            // are requested.
            if ( requestUploadResponseMessage.NegativeResponse != null )
            {
                return new DiveCANResponse<byte[]>()
                {
                    Success = true,
                    NegativeResponse = requestUploadResponseMessage.NegativeResponse,
                    ErrorCode = requestUploadResponseMessage.NegativeResponse.ResponseCode,
                    ErrorMessage = requestUploadResponseMessage.ErrorMessage
                };
            }

            // Starts with room for three times the requested size; for memSize 1000 that is 3000
            // bytes. It grows further below if the blocks need more space.
            byte[] receivedBytes = new byte[(int)memSize * 3];
            int totalBytesReceived = 0;
            int transferBlockCounter = 1;
            // The loop's end test is chosen once, from dataFormat, before any block is requested.
            Func<bool> whileFunc;
            if(dataFormat == DATA_FORMAT_COMPRESSED)
            {
                // In compressed mode the amount is unknown, so blocks are requested until one ends
                // with END_OF_COMPRESSED_DATA. The totalBytesReceived == 0 test forces the first
                // request and avoids indexing at -1. If the last block received is [0x12, 0x00],
                // the loop stops.
                whileFunc = () => { return totalBytesReceived == 0 || receivedBytes[totalBytesReceived-1] != END_OF_COMPRESSED_DATA; };
            }
            else
            {
                // Uncompressed mode stops once at least memSize bytes have arrived. With memSize
                // 600 and 256-byte blocks, three requests are made and 768 bytes may be received.
                whileFunc = () => { return totalBytesReceived < memSize; };
            }


            while (whileFunc())
            {
                // A TransferData request with no data asks the device for the block with this
                // counter.
                var transferDataMessage = new TransferDataMessage(transferBlockCounter, null);
                var transferDataSendResult = await sendDCLinkMessageAsync(0xff, targetAddress, 0x00, transferDataMessage.DataGram, dataLink);
                if ( !transferDataSendResult.Success )
                {
                    return new DiveCANResponse<byte[]>().PropagateErrorFrom(transferDataSendResult);
                }

                var transferDataResponse = await ExpectTransferDataResponseAsync(dataLink, 10 * 1000);
                if (!transferDataResponse.Success)
                {
                    return new DiveCANResponse<byte[]>().PropagateErrorFrom(transferDataResponse);
                }

                // A negative reply ends the upload with Success true and NegativeResponse set. The
                // blocks received so far are dropped and no transfer exit is sent.
                if(transferDataResponse.NegativeResponse != null)
                {
                    return new DiveCANResponse<byte[]>() { NegativeResponse = transferDataResponse.NegativeResponse, Success = true };
                }

                // Resize if necessary
                if (receivedBytes.Length <= (totalBytesReceived + transferDataResponse.Response.Data.Length))
                {
                    LogManager.Trace($"Resizing bytes! {totalBytesReceived} + {transferDataResponse.Response.Data.Length} = " +
                        $"{totalBytesReceived + transferDataResponse.Response.Data.Length} > {receivedBytes.Length}, so now {receivedBytes.Length * 2}");
                    // Grows to the larger of double the size or the exact size needed. The <= test
                    // also resizes when a block would fill the buffer exactly. For example, a
                    // 300-byte buffer holding 280 bytes that receives a 40-byte block becomes 600
                    // bytes.
                    Array.Resize(ref receivedBytes, Math.Max(receivedBytes.Length * 2, totalBytesReceived + transferDataResponse.Response.Data.Length));
                }

                // Appends the block at the current end, then advances the count used by the loop
                // test and by the compressed end check.
                transferDataResponse.Response.Data.CopyTo(receivedBytes, totalBytesReceived);
                totalBytesReceived += transferDataResponse.Response.Data.Length;

                // memSize is passed as the total even in compressed mode, where the received count
                // may differ from it.
                onProgress?.Invoke(null, new TransferProgressEventArgs(-1, totalBytesReceived, (int)memSize));

                // Same one-byte wrap as in DownloadAsync: 0xff is followed by 0x00.
                if ( transferBlockCounter == 0xff )
                {
                    transferBlockCounter = 0x00;
                }
                else
                {
                    transferBlockCounter++;
                }
            }

            // After last block is sent:
            var requestTransferExitMessage = new RequestTransferExitMessage(null);
            // Sent once the loop test fails, ending the transfer the upload request opened.
            var transferExitResponse = await sendDCLinkMessageAsync(0xff, targetAddress, 0x00, requestTransferExitMessage.DataGram, dataLink);
            if ( !transferExitResponse.Success )
            {
                return new DiveCANResponse<byte[]>().PropagateErrorFrom(transferExitResponse);
            }

            // Only the Success of the exit reply decides the result.
            var transferExitResponseMessage = await ExpectTransferExitResponseAsync(dataLink, 10 * 1000);
            if ( !transferExitResponseMessage.Success )
            {
                return new DiveCANResponse<byte[]>().PropagateErrorFrom(transferExitResponseMessage);
            }

            LogManager.Trace($"{DateTime.Now:HH:mm:ss.fff} Upload from DC took {DateTime.Now - start} and got {totalBytesReceived} bytes. Expected {memSize} {totalBytesReceived / (DateTime.Now - start).TotalSeconds:F} bytes/s");
            return new DiveCANResponse<byte[]>() { Success = true, Response = receivedBytes };
        }

        /// <summary>
        /// Reads one frame within the timeout and hands it to ProcessRequestTransferExitResponse.
        /// </summary>
        private static async Task<DiveCANResponse<RequestTransferExitResponse>> ExpectTransferExitResponseAsync(
            IDiveComputerDataLink dataLink, int timeout)
        {
            var readResult = await dataLink.readFrameAsync(timeout);
            return ProcessRequestTransferExitResponse(readResult);
        }

        /// <summary>
        /// Interprets a transfer-exit reply through the same read, decode, parse and switch chain
        /// as the other Process methods.
        /// </summary>
        public static DiveCANResponse<RequestTransferExitResponse> ProcessRequestTransferExitResponse(DataLinkReadResult<byte[]> readResult)
        {
            if ( !readResult.Success )
            {
                return new DiveCANResponse<RequestTransferExitResponse>().PropagateErrorFrom(readResult);
            }

            var decodeDiveCanResponse = DiveCanResponseDecoder.DecodeDiveCanResponse(readResult.Data);
            if ( !decodeDiveCanResponse.Success )
            {
                return new DiveCANResponse<RequestTransferExitResponse>().PropagateErrorFrom(decodeDiveCanResponse);
            }

            var diveCanLinkMessage = DiveCANLinkMessage.Parse(decodeDiveCanResponse.Data);

            // Only the positive exit service is matched. Any other first byte, a negative reply
            // included, ends as the UNKNOWN_SERVICE failure below.
            switch (diveCanLinkMessage.Data[0])
            {
                // A null from Parse means the exit reply had the right service byte but the wrong
                // layout.
                case RequestTransferExitResponse.SERVICE_NUMBER:
                    var requestTransferExitresponse = RequestTransferExitResponse.Parse(diveCanLinkMessage.Data);
                    if ( requestTransferExitresponse == null )
                    {
                        return new DiveCANResponse<RequestTransferExitResponse>()
                        {
                            Success = false,
                            ErrorCode = REQUEST_TRANSFER_EXIT_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] RequestTransferExitResponse format incorrect."
                        };
                    }

                    return new DiveCANResponse<RequestTransferExitResponse>() { Success = true, Response = requestTransferExitresponse };
            }

            return new DiveCANResponse<RequestTransferExitResponse>()
            {
                Success = false,
                ErrorCode = UNKNOWN_SERVICE,
                ErrorMessage = $"[DiveCANTransport] Error: Unexpected ServiceMessage. RequestTransferExitResponse [{diveCanLinkMessage.Data[0]}]"
            };
        }

        /// <summary>
        /// Does the same steps as the Process methods, but inline, for the reply to a
        /// RequestUpload. It accepts either a negative reply or a RequestUploadResponse.
        /// </summary>
        private static async Task<DiveCANResponse<RequestUploadResponse>> ExpectRequestUploadResponse(
            IDiveComputerDataLink dataLink, int timeoutMs)
        {
            var readResult = await dataLink.readFrameAsync(timeoutMs);
            if (!readResult.Success)
            {
                return new DiveCANResponse<RequestUploadResponse>().PropagateErrorFrom(readResult);
            }

            var decodeDiveCanResponse = DiveCanResponseDecoder.DecodeDiveCanResponse(readResult.Data);
            if ( !decodeDiveCanResponse.Success )
            {
                return new DiveCANResponse<RequestUploadResponse>().PropagateErrorFrom(decodeDiveCanResponse);
            }

            var diveCanLinkMessage = DiveCANLinkMessage.Parse(decodeDiveCanResponse.Data);
            // The first data byte picks the reply type, exactly as in
            // ExpectedRequestDownloadResultProcess.
            switch (diveCanLinkMessage.Data[0])
            {
                case NegativeResponse.NEGATIVE_RESPONSE_SERVICE_NUMBER:
                    var nResponseMessage = NegativeResponse.Parse(diveCanLinkMessage.Data);

                    if ( nResponseMessage == null )
                    {
                        return new DiveCANResponse<RequestUploadResponse>()
                        {
                            Success = false,
                            ErrorCode = NEGATIVE_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] Error: Negative Response Parse fail."
                        };
                    }

                    return new DiveCANResponse<RequestUploadResponse>() { Success = true, NegativeResponse = nResponseMessage };


                // A null from Parse is reported with the NEGATIVE_RESPONSE_PARSE_FAIL code, though
                // the message names the upload reply.
                case RequestUploadResponse.SERVICE_NUMBER:
                    var requestUploadResponseMessage = RequestUploadResponse.Parse(diveCanLinkMessage.Data);

                    if ( requestUploadResponseMessage == null )
                    {
                        return new DiveCANResponse<RequestUploadResponse>()
                        {
                            Success = false,
                            ErrorCode = NEGATIVE_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] RequestUploadResponseMessage format incorrect."
                        };
                    }

                    return new DiveCANResponse<RequestUploadResponse>() 
                    { 
                        Success = true, 
                        Response = requestUploadResponseMessage 
                    };
            }

            return new DiveCANResponse<RequestUploadResponse>()
            {
                Success = false,
                ErrorCode = UNKNOWN_SERVICE,
                ErrorMessage = $"[DiveCANTransport] Error: Unexpected ServiceMessage. RequestUploadResponse [{diveCanLinkMessage.Data[0]}]"
            };
        }

        /// <summary>
        /// Reads one frame within timeoutMs and hands it to
        /// ProcessResultForExpectTransferDataResponse. This is used for every block of both
        /// DownloadAsync and UploadAsync.
        /// </summary>
        private static async Task<DiveCANResponse<TransferDataResponse>> ExpectTransferDataResponseAsync(
            IDiveComputerDataLink dataLink, int timeoutMs)
        {
            var readResult = await dataLink.readFrameAsync(timeoutMs);
            return ProcessResultForExpectTransferDataResponse(readResult);
        }

        /// <summary>
        /// Interprets the reply to one TransferData request. It traces failures and unexpected
        /// bytes, which helps follow block-by-block progress when a transfer stops.
        /// </summary>
        public static DiveCANResponse<TransferDataResponse> ProcessResultForExpectTransferDataResponse(
            DataLinkReadResult<byte[]> dataLinkReadResult)
        {
            if ( !dataLinkReadResult.Success )
            {
                LogManager.Trace($"Firmware update Failed ExpectTransferDataResponseAsync: read result '{dataLinkReadResult.ErrorCode} {dataLinkReadResult.ErrorMessage}'");
                return new DiveCANResponse<TransferDataResponse>().PropagateErrorFrom(dataLinkReadResult);
            }

            var decodeDiveCanResponse = DiveCanResponseDecoder.DecodeDiveCanResponse(dataLinkReadResult.Data);
            if ( !decodeDiveCanResponse.Success )
            {
                return new DiveCANResponse<TransferDataResponse>().PropagateErrorFrom(decodeDiveCanResponse);
            }

            var diveCanLinkMessage = DiveCANLinkMessage.Parse(decodeDiveCanResponse.Data);
            // A null link message is reported before Data[0] is read.
            if ( diveCanLinkMessage == null )
            {
                return new DiveCANResponse<TransferDataResponse>()
                {
                    ErrorCode = NEGATIVE_RESPONSE_PARSE_FAIL,
                    ErrorMessage = "DiveCAN parse fail.",
                    Success = false
                };
            }

            // Only a negative reply or a TransferData reply is accepted; anything else falls
            // through to UNKNOWN_SERVICE.
            switch (diveCanLinkMessage.Data[0])
            { // response1: 76 01 52 
                case NegativeResponse.NEGATIVE_RESPONSE_SERVICE_NUMBER:
                    var nrSuxMessage = NegativeResponse.Parse(diveCanLinkMessage.Data);
                    if ( nrSuxMessage == null )
                    {
                        return new DiveCANResponse<TransferDataResponse>()
                        {
                            Success = false,
                            ErrorCode = NEGATIVE_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] Error: Negative Response Parse fail."
                        };
                    }

                    LogManager.Trace($"{DateTime.Now:HH:mm:ss.fff}  Neg result Success = true");
                    // Success is true here even though the device refused; the caller stops the
                    // transfer on seeing NegativeResponse.
                    return new DiveCANResponse<TransferDataResponse>() { Success = true, NegativeResponse = nrSuxMessage };

                case TransferDataResponse.SERVICE_NUMBER:
                    // For uploads, the parsed reply's Data is the block that UploadAsync appends
                    // to its buffer.
                    var transferDataResponse = TransferDataResponse.Parse(diveCanLinkMessage.Data);
                    if ( transferDataResponse == null )
                    {
                        LogManager.Trace($"{DateTime.Now:HH:mm:ss.fff} transferDataResponse == null");
                        return new DiveCANResponse<TransferDataResponse>()
                        {
                            Success = false,
                            ErrorCode = TRANSFER_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] Error: transferDataResponse Parse fail."
                        };
                    }

                    return new DiveCANResponse<TransferDataResponse>() { Success = true, Response = transferDataResponse };
            }
            LogManager.Trace($"{DateTime.Now:HH:mm:ss.fff} default:");
            return new DiveCANResponse<TransferDataResponse>()
            {
                Success = false,
                ErrorCode = UNKNOWN_SERVICE,
                ErrorMessage = $"[DiveCANTransport] Error: Unexpected ServiceMessage. TransferDataResponse [{diveCanLinkMessage.Data[0]}]"
            };
        }


        /// <summary>
        /// Reads one frame within timeoutMs and interprets it as the reply to a read-by-identifier
        /// request. It is public and can be awaited on its own once the request has been sent.
        /// </summary>
        public static async Task<DiveCANResponse<ReadDataByIdentifierResponse>> ExpectRdbiResponse(IDiveComputerDataLink dataLink, int timeoutMs)
        {
            var readResult = await dataLink.readFrameAsync(timeoutMs)
                .ConfigureAwait(true);

            if ( !readResult.Success )
            {
                return new DiveCANResponse<ReadDataByIdentifierResponse>().PropagateErrorFrom(readResult);
            }

            var decodeDiveCanResponse = DiveCanResponseDecoder.DecodeDiveCanResponse(readResult.Data);
            if ( !decodeDiveCanResponse.Success )
            {
                return new DiveCANResponse<ReadDataByIdentifierResponse>().PropagateErrorFrom(decodeDiveCanResponse);
            }

            var diveCanLinkMessage = DiveCANLinkMessage.Parse(decodeDiveCanResponse.Data);
            // Stops with RESPONSE_PARSE_FAIL before Data[0] is read if the decoded bytes could not
            // be parsed as a link message.
            if ( diveCanLinkMessage == null )
            {
                return new DiveCANResponse<ReadDataByIdentifierResponse>()
                {
                    Success = false,
                    ErrorCode = RESPONSE_PARSE_FAIL,
                    ErrorMessage = "[DiveCANTransport] Error: DiveCAN link message format incorrect."
                };
            }

            switch (diveCanLinkMessage.Data[0])
            {
                case NegativeResponse.NEGATIVE_RESPONSE_SERVICE_NUMBER:
                    var nResponseMessage = NegativeResponse.Parse(diveCanLinkMessage.Data);

                    if ( nResponseMessage == null )
                    {
                        return new DiveCANResponse<ReadDataByIdentifierResponse>()
                        {
                            Success = false,
                            ErrorCode = NEGATIVE_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] Error: NegativeResponseMessage format incorrect."
                        };
                    }

                    return new DiveCANResponse<ReadDataByIdentifierResponse>() { Success = true, NegativeResponse = nResponseMessage };


                // A positive reply returns the parsed ReadDataByIdentifierResponse; a null parse
                // gives RDBI_RESPONSE_PARSE_FAIL.
                case ReadDataByIdentifierResponse.SERVICE_NUMBER:
                    var rdbiResponse = ReadDataByIdentifierResponse.Parse(diveCanLinkMessage.Data);
                    if ( rdbiResponse != null )
                    {
                        return new DiveCANResponse<ReadDataByIdentifierResponse>() { Success = true, Response = rdbiResponse };
                    }

                    return new DiveCANResponse<ReadDataByIdentifierResponse>()
                    {
                        Success = false,
                        ErrorCode = RDBI_RESPONSE_PARSE_FAIL,
                        ErrorMessage = "[DiveCANTransport] Error: Read Data By Identifier Response format incorrect."
                    };
            }
            // Any other service byte ends with UNKNOWN_SERVICE and the byte's value in the
            // message.
            return new DiveCANResponse<ReadDataByIdentifierResponse>()
            {
                Success = false,
                ErrorCode = UNKNOWN_SERVICE,
                ErrorMessage = $"[DiveCANTransport] Error: Unexpected ServiceMessage. ReadDataByIdentifierResponse [{diveCanLinkMessage.Data[0]}]"
            };
        }


        /// <summary>
        /// Reads one frame within timeoutMs and interprets it as the reply to a write-by-identifier
        /// request. It follows the same decode, parse and switch steps as ExpectRdbiResponse.
        /// </summary>
        public static async Task<DiveCANResponse<WriteDataByIdentifierResponse>> ExpectWdbiResponse(IDiveComputerDataLink dataLink, int timeoutMs)
        {
            var readResult = await dataLink.readFrameAsync(timeoutMs);

            if ( !readResult.Success )
            {
                return new DiveCANResponse<WriteDataByIdentifierResponse>().PropagateErrorFrom(readResult);
            }

            var decodeDiveCanResponse = DiveCanResponseDecoder.DecodeDiveCanResponse(readResult.Data);
            if ( !decodeDiveCanResponse.Success )
            {
                return new DiveCANResponse<WriteDataByIdentifierResponse>().PropagateErrorFrom(decodeDiveCanResponse);
            }

            var diveCanLinkMessage = DiveCANLinkMessage.Parse(decodeDiveCanResponse.Data);
            switch (diveCanLinkMessage.Data[0])
            {
                case NegativeResponse.NEGATIVE_RESPONSE_SERVICE_NUMBER:
                    var nResponseMessage = NegativeResponse.Parse(diveCanLinkMessage.Data);

                    if ( nResponseMessage == null )
                    {
                        return new DiveCANResponse<WriteDataByIdentifierResponse>()
                        {
                            Success = false,
                            ErrorCode = NEGATIVE_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] Error: NegativeResponseMessage format incorrect."
                        };
                    }

                    return new DiveCANResponse<WriteDataByIdentifierResponse>() { Success = true, NegativeResponse = nResponseMessage };


                // A positive write reply returns the parsed WriteDataByIdentifierResponse. A null
                // parse is reported with the read-by-identifier code and text.
                case WriteDataByIdentifierResponse.SERVICE_NUMBER:
                    var wdbiResponse = WriteDataByIdentifierResponse.Parse(diveCanLinkMessage.Data);
                    if ( wdbiResponse != null )
                    {
                        return new DiveCANResponse<WriteDataByIdentifierResponse>() { Success = true, Response = wdbiResponse };
                    }

                    return new DiveCANResponse<WriteDataByIdentifierResponse>()
                    {
                        Success = false,
                        ErrorCode = RDBI_RESPONSE_PARSE_FAIL,
                        ErrorMessage = "[DiveCANTransport] Error: Read Data By Identifier Response format incorrect."
                    };
            }
            // Any other service byte ends with UNKNOWN_SERVICE.
            return new DiveCANResponse<WriteDataByIdentifierResponse>()
            {
                Success = false,
                ErrorCode = UNKNOWN_SERVICE,
                ErrorMessage = $"[DiveCANTransport] Error: Unexpected ServiceMessage. WriteDataByIdentifierResponse [{diveCanLinkMessage.Data[0]}]"
            };
        }
        
        /// <summary>
        /// Frames and sends one datagram. It builds the link message, rewrites its length bytes
        /// with datagramHack, SLIP-encodes the result and writes it to the link. Every caller in
        /// this class passes source 0xff and message type 0x00.
        /// </summary>
        private static async Task<DataLinkSendResult> sendDCLinkMessageAsync(int sourceAddress, int targetAddress, int messageType, byte[] dataGram, IDiveComputerDataLink dataLink)
        {
            // Target address 0x81 is sent as 0x80; all other addresses pass through unchanged.
            if ( targetAddress == 0x81 )
            {
                targetAddress = 0x80;
            }
            var diveCanLinkMessage = new DiveCANLinkMessage(sourceAddress, targetAddress, messageType, dataGram);
            // The length rewrite happens on the link message's datagram before SLIP encoding, so
            // the encoded frame carries the rewritten length.
            var slipMessage = SLIPUtil.Encode(datagramHack(diveCanLinkMessage));

            // ConfigureAwait(false) lets the rest of this method continue off the caller's
            // context.
            var dataLinkSendResult = await dataLink.SendAsync(slipMessage).ConfigureAwait(false);
            // The send result is held until this wait completes, so even a failed send returns
            // only after it.
            await new WaitForUpdate();
            return dataLinkSendResult;
        }

        /// <summary>
        /// Returns a copy of the message's DataGram with bytes 2 and 3 set to Data.Length + 1, low
        /// byte first. The message itself is left unchanged. DataGram must be at least four bytes
        /// long.
        /// </summary>
        public static byte[] datagramHack(DiveCANLinkMessage message)
        {
            var datagram = new byte[message.DataGram.Length];
            message.DataGram.CopyTo(datagram, 0);
            var messageLength = message.Data.Length + 1; // for messagetype
            // Splits the length into high and low bytes. For Data.Length 299, messageLength is
            // 300, upper is 1 and lower is 44.
            var upper = messageLength / 256;
            // The (byte) cast keeps only the low eight bits, so lengths of 65536 or more do not
            // fit in these two bytes.
            datagram[3] = (byte)upper;
            var lower = messageLength - (upper * 256);
            // Low byte at index 2, high byte at index 3: 300 is written as 44 then 1.
            datagram[2] = (byte)lower;
            return datagram;
        }
    }
}
