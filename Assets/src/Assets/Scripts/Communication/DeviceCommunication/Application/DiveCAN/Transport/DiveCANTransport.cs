/*
 * Runs UDS-style request/response exchanges with a dive computer over a DiveCAN link: read and
 * write by identifier, a block-wise download to device memory, and a block-wise upload from it.
 * Every outgoing request passes through sendDCLinkMessageAsync, which wraps the datagram in a
 * DiveCANLinkMessage, patches its length field in datagramHack, SLIP-encodes it and hands it to
 * the data link. Each reply is read as the next frame from the same link, decoded with
 * DiveCanResponseDecoder, parsed as a DiveCANLinkMessage and dispatched on its first data byte,
 * the response service ID. A device's negative reply (0x7F) comes back with Success = true and
 * NegativeResponse set, so callers must check NegativeResponse as well as Success. Download and
 * upload follow a fixed order: a request message, then numbered TransferData blocks, then
 * RequestTransferExit.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.Communication.DeviceCommunication.DataLink;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using DiveCANNetwork.DiveCAN;
using DiveCANNetwork.SLIP;
using DiveCANNetwork.UDS;
using Newtonsoft.Json;

namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.Transport
{
    /// <summary>
    /// Holds no state between calls; all members are static and take the data link as an argument.
    /// A request and its reply are paired only by order, because a reply is whatever frame the link
    /// returns next.
    /// </summary>
    public class DiveCANTransport
    {
        /// <summary>
        /// Error codes placed in DiveCANResponse.ErrorCode when a step in this class fails. Values
        /// overlap across these groups (2, 3 and 4 each appear twice), so the ErrorMessage text is
        /// what tells the cases apart.
        /// </summary>
        private const int
            UPLOAD_REQUEST_PROBLEM = 1,
            NEGATIVE_RESPONSE_PARSE_FAIL = 2,
            RESPONSE_PARSE_FAIL = 5;

        /// <summary>
        /// Used only when a 0x75 RequestUpload reply fails to parse.
        /// </summary>
        private const int REQUEST_UPLOAD_RESPONSE_PARSE_FAIL = 2;
        /// <summary>
        /// Used only when a 0x77 RequestTransferExit reply fails to parse.
        /// </summary>
        private const int REQUEST_TRANSFER_EXIT_RESPONSE_PARSE_FAIL = 3;
        /// <summary>
        /// Used only when a 0x76 TransferData reply fails to parse.
        /// </summary>
        private const int TRANSFER_RESPONSE_PARSE_FAIL = 4;

        /// <summary>
        /// Both are shared by the response handlers; UNKNOWN_SERVICE covers any first data byte
        /// that a handler has no case for.
        /// </summary>
        private const int
            RDBI_RESPONSE_PARSE_FAIL = 3,
            UNKNOWN_SERVICE = 4;

        public const int DATA_FORMAT_DEFAULT = 0x00; //	No compression or encryption

        /// <summary>
        /// UploadAsync compares the last byte received so far against this value to decide when a
        /// compressed upload is complete.
        /// </summary>
        public const int END_OF_COMPRESSED_DATA = 0x00;
        //	End-of-Compressed-Data Special Code sent by the computer when compression is used

        public const int DATA_FORMAT_COMPRESSED = 0x10; //	Compression only

        /// <summary>
        /// Sends one ReadDataByIdentifier request, then waits up to 5 seconds for the reply through
        /// ExpectRdbiResponse. A send failure is returned as an error and no read happens.
        /// </summary>
        public static async Task<DiveCANResponse<ReadDataByIdentifierResponse>> SendRDBIAsync(int targetAddress, int rdbiNumber, IDiveComputerDataLink dataLink)
        {
            var requestMessage = new ReadDataByIdentifierMessage(rdbiNumber);
            // Every request in this class uses source address 0xFF and message type 0x00; only the
            // target changes.
            var sendResult = await sendDCLinkMessageAsync(0xFF, targetAddress, 0x00, requestMessage.DataGram, dataLink);

            if (!sendResult.Success)
            {
                return new DiveCANResponse<ReadDataByIdentifierResponse>().PropagateErrorFrom(sendResult);
            }

            // The timeout is fixed here; callers that need a different one can send their own
            // request and call ExpectRdbiResponse directly.
            return await ExpectRdbiResponse(dataLink, 5000);
        }

        

        /// <summary>
        /// Same flow as SendRDBIAsync: send the write request, then read one reply through
        /// ExpectWdbiResponse with a 5-second timeout.
        /// </summary>
        public static async Task<DiveCANResponse<WriteDataByIdentifierResponse>> SendWDBIAsync(int targetAddress, int wdbiNumber, byte[] data, IDiveComputerDataLink dataLink)
        {
            var requestMessage = new WriteDataByIdentifierMessage(wdbiNumber, data);
            var sendResult = await sendDCLinkMessageAsync(0xFF, targetAddress, 0x00, requestMessage.DataGram, dataLink);

            if (!sendResult.Success)
            {
                return new DiveCANResponse<WriteDataByIdentifierResponse>().PropagateErrorFrom(sendResult);
            }

            return await ExpectWdbiResponse(dataLink, 5000);
        }

        /// <summary>
        /// Sends the write request and returns only the link's send result. No frame is read, so
        /// the caller gets no confirmation from the device.
        /// </summary>
        public static async Task<DataLinkSendResult> SendWDBIWithoutResponseAsync(int targetAddress, int wdbiNumber, byte[] data, IDiveComputerDataLink dataLink)
        {
            var requestMessage = new WriteDataByIdentifierMessage(wdbiNumber, data);
            var dataLinkWriteResult = await sendDCLinkMessageAsync(0xFF, targetAddress, 0x00, requestMessage.DataGram, dataLink);

            return dataLinkWriteResult;
        }

        /// <summary>
        /// Writes dataBytes into device memory starting at memAddress. It sends RequestDownload,
        /// sizes blocks from the reply, sends each block as TransferData and waits for its
        /// acknowledgement, then closes with RequestTransferExit. A negative reply to the request
        /// or to any block stops the transfer and is returned with Success = true. If dataBytes is
        /// empty, no blocks are sent and the transfer goes straight to the exit step.
        /// </summary>
        public static async Task<DiveCANResponse<Boolean>> DownloadAsync(int targetAddress, int dataFormat, UInt32 memAddress, byte[] dataBytes, IDiveComputerDataLink dataLink, EventHandler<TransferProgressEventArgs> onProgress)
        {
            var start = DateTime.Now;

            // The request announces the total length, so the device knows how many bytes the
            // following blocks will carry.
            var requestDownloadMessage = new RequestDownloadMessage(dataFormat, memAddress, (UInt32)dataBytes.Length);

            var sendResult = await sendDCLinkMessageAsync(0xFF, targetAddress, 0x00, requestDownloadMessage.DataGram, dataLink);
            if (!sendResult.Success)
            {
                return new DiveCANResponse<Boolean>().PropagateErrorFrom(sendResult);
            }

            // The reply to RequestDownload is allowed 25 seconds, five times the wait used for the
            // shorter exchanges.
            var requestDownloadResponse = await ExpectRequestDownloadResponseAsync(dataLink, 25000);
            if (!requestDownloadResponse.Success)
            {
                return new DiveCANResponse<Boolean>().PropagateErrorFrom(requestDownloadResponse);
            }

            // A refusal is not treated as a link error: the NegativeResponse goes back to the
            // caller with Success = true and Response left at its default.
            if (requestDownloadResponse.NegativeResponse != null)
            {
                return new DiveCANResponse<Boolean>
                {
                    Success = true,
                    NegativeResponse = requestDownloadResponse.NegativeResponse
                };
            }
            LogManager.Trace($"Transfer request response: {JsonConvert.SerializeObject(requestDownloadResponse)}");

            // The payload per block is two less than the length the device reports. For example,
            // MaxBlockLength 258 gives 256 data bytes per TransferData message, and a reported
            // length of 2 or less is rejected just below.
            var maxBlockLength = requestDownloadResponse.Response.MaxBlockLength - 2;
            if (maxBlockLength <= 0)
            {
                return new DiveCANResponse<Boolean>
                {
                    Success = false,
                    ErrorCode = RESPONSE_PARSE_FAIL,
                    ErrorMessage = $"[DiveCANTransport] Error: RequestDownloadResponse max block length too small [{requestDownloadResponse.Response.MaxBlockLength}]"
                };
            }

            var totalBytesSent = 0;
            // Block numbering starts at 1; the counter's wrap-around is handled at the end of each
            // loop pass.
            var transferBlockCounter = 1;

            // Each pass sends one block and waits for its acknowledgement before the next block,
            // so only one block is ever outstanding.
            while (totalBytesSent < dataBytes.Length)
            {
                // Takes the next slice of up to maxBlockLength bytes; the last block may be
                // shorter. For example, 600 bytes with maxBlockLength 256 gives blocks of 256, 256
                // and 88 with counters 1, 2 and 3.
                var blockToSend = dataBytes.Skip(totalBytesSent).Take(maxBlockLength).ToArray();

                var transferDataMessage = new TransferDataMessage(transferBlockCounter, blockToSend);
                var transferResponse = await sendDCLinkMessageAsync(0xFF, targetAddress, 0x00, transferDataMessage.DataGram, dataLink).ConfigureAwait(true);

                if (!transferResponse.Success)
                {
                    LogManager.Trace($"Firmware update Failed in download async sendDCLinkMessage to download datagram: error message: '{transferResponse.ErrorCode}' '{transferResponse.ErrorMessage}'");
                    var res = new DiveCANResponse<Boolean>().PropagateErrorFrom(transferResponse);
                    res.ErrorMessage += " (sendDCLinkMessage)";
                    return res;
                }
                
                // Each block's acknowledgement is read from the link right after that block is
                // sent.
                var transferDataResponse = await ExpectTransferDataResponseAsync(dataLink, 25001);

                if (!transferDataResponse.Success)
                {
                    LogManager.Trace($"Firmware update Failed in download async ExpectTransferDataResponseAsync: error message: '{transferDataResponse.ErrorCode}' '{transferDataResponse.ErrorMessage}'");
                    var res = new DiveCANResponse<Boolean>().PropagateErrorFrom(transferDataResponse);
                    res.ErrorMessage += " (ExpectTransferDataResponseAsync)";
                    return res;
                }

                // A negative reply to a block stops the transfer without sending
                // RequestTransferExit.
                if (transferDataResponse.NegativeResponse != null)
                {
                    return new DiveCANResponse<Boolean>
                    {
                        NegativeResponse = transferDataResponse.NegativeResponse,
                        Success = true
                    };
                }

                // The count is advanced only after the device has acknowledged the block, so
                // progress reports only acknowledged bytes.
                totalBytesSent += blockToSend.Length;
                // The first argument to TransferProgressEventArgs is always -1 here, and the
                // sender is null.
                onProgress?.Invoke(null, new TransferProgressEventArgs(-1, totalBytesSent, dataBytes.Length));

                // The counter runs 1, 2, …, 255, then 0, 1, …, so it always fits in one byte.
                if (transferBlockCounter == 0xFF)
                {
                    transferBlockCounter = 0;
                }
                else
                {
                    transferBlockCounter++;
                }
            }

            // Closes the transfer with no extra payload.
            var requestTransferExitMessage = new RequestTransferExitMessage(null);
            var requestTransferExitResult = await sendDCLinkMessageAsync(0xFF, targetAddress, 0x00, requestTransferExitMessage.DataGram, dataLink);
            if (!requestTransferExitResult.Success)
            {
                return new DiveCANResponse<Boolean>().PropagateErrorFrom(requestTransferExitResult);
            }

            // Only Success is checked here. ProcessRequestTransferExitResponse has no 0x7F case,
            // so a negative reply to the exit arrives as an UNKNOWN_SERVICE failure.
            var requestTransferExitResponse = await ExpectTransferExitResponseAsync(dataLink, 25000);
            if (!requestTransferExitResponse.Success)
            {
                return new DiveCANResponse<Boolean>().PropagateErrorFrom(requestTransferExitResponse);
            }

            LogManager.Trace($"{DateTime.Now:HH:mm:ss.fff} Download to DC took {DateTime.Now - start} and sent {totalBytesSent} bytes. Expected to send {dataBytes.Length}");
            // Response = true is returned only after every block and the exit have gone through.
            return new DiveCANResponse<Boolean>
            {
                Success = true,
                Response = true
            };
        }

        /// <summary>
        /// Reads one frame and hands it to ExpectedRequestDownloadResultProcess, which does all of
        /// the checks.
        /// </summary>
        private static async Task<DiveCANResponse<RequestDownloadResponse>> ExpectRequestDownloadResponseAsync(IDiveComputerDataLink dataLink, int timeoutMs)
        {
            var readResult = await dataLink.readFrameAsync(timeoutMs);
            return ExpectedRequestDownloadResultProcess(readResult);
        }

        /// <summary>
        /// Turns one read frame into a RequestDownload result. The chain is read success, DiveCAN
        /// decode, link message parse, and then a dispatch on the service ID byte. The public split
        /// lets a frame that has already been read be processed without touching the link.
        /// </summary>
        public static DiveCANResponse<RequestDownloadResponse> ExpectedRequestDownloadResultProcess(DataLinkReadResult<byte[]> readResult)
        {
            if (!readResult.Success)
            {
                return new DiveCANResponse<RequestDownloadResponse>().PropagateErrorFrom(readResult);
            }

            // The link delivers raw framed bytes; DiveCanResponseDecoder strips that framing
            // before the message can be parsed.
            var decodeResult = DiveCanResponseDecoder.DecodeDiveCanResponse(readResult.Data);

            if (!decodeResult.Success)
            {
                return new DiveCANResponse<RequestDownloadResponse>().PropagateErrorFrom(decodeResult);
            }

            var message = DiveCANLinkMessage.Parse(decodeResult.Data);

            // The first data byte is the response service ID; 0x74 is the positive reply to
            // RequestDownload.
            switch (message.Data[0])
            {
                case 0x74: //	Request Download Response
                    var requestDownloadResponse = RequestDownloadResponse.Parse(message.Data);
                    if (requestDownloadResponse == null)
                    {
                        return new DiveCANResponse<RequestDownloadResponse>
                        {
                            Success = false,
                            ErrorCode = NEGATIVE_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] RequestDownloadResponseMessage format incorrect."
                        };
                    }

                    return new DiveCANResponse<RequestDownloadResponse>
                    {
                        Success = true,
                        Response = requestDownloadResponse
                    };
                // 0x7F marks a negative reply. Its parsed form is returned as a successful
                // exchange carrying a refusal.
                case 0x7F:

                    var negativeResponse = NegativeResponse.Parse(message.Data);
                    if (negativeResponse == null)
                    {
                        return new DiveCANResponse<RequestDownloadResponse>
                        {
                            Success = false,
                            ErrorCode = NEGATIVE_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] Error: Negative Response Parse fail."
                        };
                    }

                    return new DiveCANResponse<RequestDownloadResponse>
                    {
                        Success = true,
                        NegativeResponse = negativeResponse
                    };
            }

            // Any other service ID ends here. The byte value is printed in decimal in the message,
            // so 0x71 would show as 113.
            return new DiveCANResponse<RequestDownloadResponse>
            {
                Success = false,
                ErrorCode = UNKNOWN_SERVICE,
                ErrorMessage = $"[DiveCANTransport] Error: Unexpected ServiceMessage. RequestDownloadResponse [{message.Data[0]}]"
            };
        }

        /// <summary>
        /// Reads memSize bytes, or a compressed stream, from device memory at memAddress. It sends
        /// RequestUpload, repeatedly sends TransferData requests that carry no data and appends
        /// each reply's payload, then sends RequestTransferExit. Negative replies at the request or
        /// block stage end the upload with Success = true and NegativeResponse set. The returned
        /// array is trimmed to the bytes actually received.
        /// </summary>
        public static async Task<DiveCANResponse<Byte[]>> UploadAsync(int targetAddress, int dataFormat, UInt32 memAddress, UInt32 memSize, IDiveComputerDataLink dataLink, EventHandler<TransferProgressEventArgs> onProgress)
        {
            var start = DateTime.Now;

            var requestUploadMessage = new RequestUploadMessage(dataFormat, memAddress, memSize);

            var sendResult = await sendDCLinkMessageAsync(0xFF, targetAddress, 0x00, requestUploadMessage.DataGram, dataLink);
            if (!sendResult.Success)
            {
                return new DiveCANResponse<Byte[]>().PropagateErrorFrom(sendResult);
            }

            // Unlike the download, the reply to RequestUpload is allowed only 5 seconds.
            var requestUploadResponse = await ExpectRequestUploadResponse(dataLink, 5000);
            if (!requestUploadResponse.Success)
            {
                return new DiveCANResponse<Byte[]>().PropagateErrorFrom(requestUploadResponse);
            }

            // For a negative reply, the device's response code is also copied into ErrorCode, so
            // callers reading only ErrorCode still see it.
            if (requestUploadResponse.NegativeResponse != null)
            {
                return new DiveCANResponse<Byte[]>
                {
                    Success = true,
                    NegativeResponse = requestUploadResponse.NegativeResponse,
                    ErrorCode = requestUploadResponse.NegativeResponse.ResponseCode,
                    ErrorMessage = requestUploadResponse.ErrorMessage
                };
            }

            // The receive buffer starts at three times memSize and is doubled whenever a block
            // would fill it. Before it is returned, the buffer is trimmed to the number of bytes
            // actually received.
            var receivedBytes = new byte[(int)memSize * 3];
            var totalBytesReceived = 0;
            // Same numbering as DownloadAsync: start at 1 and wrap from 255 to 0.
            var transferBlockCounter = 1;

            //Check if the total bytes received is equal to the expected received length (Uncompressed data mode)
            //or check if we found an End of compressed data special code (Compressed data mode)

            Func<bool> whileFunc;

            // In compressed mode, reading continues until the last byte received so far equals
            // END_OF_COMPRESSED_DATA; the first pass always runs because nothing has arrived yet.
            // In every other format, reading stops once the total reaches memSize. For example,
            // memSize 1000 with 256-byte blocks takes four requests and ends with 1024 bytes, and
            // all 1024 are returned.
            if (dataFormat == DATA_FORMAT_COMPRESSED)
                whileFunc = () => totalBytesReceived == 0 || receivedBytes[totalBytesReceived - 1] != END_OF_COMPRESSED_DATA;
            else
                whileFunc = () => totalBytesReceived < (long)memSize;


            while (whileFunc())
            {
                // A TransferData request with no data asks the device for the next block under
                // this counter.
                var transferDataMessage = new TransferDataMessage(transferBlockCounter, null);
                var sendResult2 = await sendDCLinkMessageAsync(0xFF, targetAddress, 0x00, transferDataMessage.DataGram, dataLink);
                if (!sendResult2.Success)
                {
                    return new DiveCANResponse<Byte[]>().PropagateErrorFrom(sendResult2);
                }

                var expectTransferDataResponse = await ExpectTransferDataResponseAsync(dataLink, 5000);

                if (!expectTransferDataResponse.Success)
                {
                    return new DiveCANResponse<Byte[]>().PropagateErrorFrom(expectTransferDataResponse);
                }

                // A refusal partway through discards the bytes gathered so far and skips
                // RequestTransferExit.
                if (expectTransferDataResponse.NegativeResponse != null)
                {
                    return new DiveCANResponse<Byte[]>
                    {
                        NegativeResponse = expectTransferDataResponse.NegativeResponse,
                        Success = true
                    };
                }

                // The test uses <=, so the buffer also grows when a block would exactly fill it.
                // For example, with memSize 100 the buffer starts at 300; a 60-byte block arriving
                // at offset 250 makes 310, which is at least 300, so the buffer grows to 600
                // before the copy.
                if (receivedBytes.Length <= totalBytesReceived + expectTransferDataResponse.Response.Data.Length)
                {
                    LogManager.Trace($"Resizing bytes! {totalBytesReceived} + {expectTransferDataResponse.Response.Data.Length} = " +
                                     $"{totalBytesReceived + expectTransferDataResponse.Response.Data.Length} > {receivedBytes.Length}, so now {receivedBytes.Length * 2}");
                    Array.Resize(ref receivedBytes, receivedBytes.Length * 2);
                }

                // The payload is appended at the current end; the total is advanced right after,
                // so the loop condition sees the new last byte.
                expectTransferDataResponse.Response.Data.CopyTo(receivedBytes, totalBytesReceived);
                totalBytesReceived += expectTransferDataResponse.Response.Data.Length;
                // Progress is reported against memSize even in compressed mode, where the byte
                // count can differ from it.
                onProgress?.Invoke(null, new TransferProgressEventArgs(-1, totalBytesReceived, (int)memSize));

                if (transferBlockCounter == 0xFF)
                {
                    transferBlockCounter = 0;
                }
                else
                {
                    transferBlockCounter++;
                }
            }

            // The exit is sent only after the loop condition is met; every early return above
            // skips it.
            var requestTransferExitMessage = new RequestTransferExitMessage(null);
            var requestTransferExitResult = await sendDCLinkMessageAsync(0xFF, targetAddress, 0x00, requestTransferExitMessage.DataGram, dataLink);
            if (!requestTransferExitResult.Success)
            {
                return new DiveCANResponse<Byte[]>().PropagateErrorFrom(requestTransferExitResult);
            }

            var requestTransferExitResponse = await ExpectTransferExitResponseAsync(dataLink, 5000);
            if (!requestTransferExitResponse.Success)
            {
                return new DiveCANResponse<Byte[]>().PropagateErrorFrom(requestTransferExitResponse);
            }

            LogManager.Trace($"{DateTime.Now:HH:mm:ss.fff} Upload from DC took {DateTime.Now - start} and got {totalBytesReceived} bytes. Expected {memSize} {(totalBytesReceived / (DateTime.Now - start).TotalSeconds):F} bytes/s");
            // Cuts the oversized buffer down to exactly totalBytesReceived.
            Array.Resize(ref receivedBytes, totalBytesReceived);
            return new DiveCANResponse<Byte[]>
            {
                Success = true,
                Response = receivedBytes
            };
        }

        /// <summary>
        /// Reads one frame and passes it to ProcessRequestTransferExitResponse.
        /// </summary>
        private static async Task<DiveCANResponse<RequestTransferExitResponse>> ExpectTransferExitResponseAsync(IDiveComputerDataLink dataLink, int timeout)
        {
            var readResult = await dataLink.readFrameAsync(timeout);
            return ProcessRequestTransferExitResponse(readResult);
        }

        /// <summary>
        /// Same decode and parse chain as the other handlers, but it accepts only 0x77. No
        /// negative-reply case exists, so a 0x7F frame falls through to the UNKNOWN_SERVICE result.
        /// </summary>
        public static DiveCANResponse<RequestTransferExitResponse> ProcessRequestTransferExitResponse(DataLinkReadResult<byte[]> readResult)
        {
            if (!readResult.Success)
            {
                return new DiveCANResponse<RequestTransferExitResponse>().PropagateErrorFrom(readResult);
            }
            var decodeResult = DiveCanResponseDecoder.DecodeDiveCanResponse(readResult.Data);

            if (!decodeResult.Success)
            {
                return new DiveCANResponse<RequestTransferExitResponse>().PropagateErrorFrom(decodeResult);
            }

            var message = DiveCANLinkMessage.Parse(decodeResult.Data);

            // 0x77 is the positive reply to RequestTransferExit.
            switch (message.Data[0])
            {
                case 0x77: // Request transfer exit response
                    var requestTransferExitResponse = RequestTransferExitResponse.Parse(message.Data);
                    if (requestTransferExitResponse == null)
                    {
                        return new DiveCANResponse<RequestTransferExitResponse>
                        {
                            Success = false,
                            ErrorCode = REQUEST_TRANSFER_EXIT_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] RequestTransferExitResponse format incorrect."
                        };
                    }
                    return new DiveCANResponse<RequestTransferExitResponse>
                    {
                        Success = true,
                        Response = requestTransferExitResponse
                    };
            }

            return new DiveCANResponse<RequestTransferExitResponse>
            {
                Success = false,
                ErrorCode = UNKNOWN_SERVICE,
                ErrorMessage = $"[DiveCANTransport] Error: Unexpected ServiceMessage. RequestTransferExitResponse [{message.Data[0]}]"
            };
        }

        /// <summary>
        /// Read, decode, parse and dispatch for the RequestUpload reply, done inline instead of
        /// through a separate public processor. It accepts 0x75 for a positive reply and 0x7F for a
        /// negative one.
        /// </summary>
        private static async Task<DiveCANResponse<RequestUploadResponse>> ExpectRequestUploadResponse(IDiveComputerDataLink dataLink, int timeoutMs)
        {
            var readResult = await dataLink.readFrameAsync(timeoutMs);

            if (!readResult.Success)
            {
                return new DiveCANResponse<RequestUploadResponse>().PropagateErrorFrom(readResult);
            }

            var responseDecode = DiveCanResponseDecoder.DecodeDiveCanResponse(readResult.Data);
            if (!responseDecode.Success)
            {
                return new DiveCANResponse<RequestUploadResponse>().PropagateErrorFrom(responseDecode);
            }

            var message = DiveCANLinkMessage.Parse(responseDecode.Data);

            // A null message from DiveCANLinkMessage.Parse is not checked here before Data is
            // read.
            switch (message.Data[0])
            {
                case 0x75: // RequestUploadResponse
                    var requestUploadResponse = RequestUploadResponse.Parse(message.Data);
                    if (requestUploadResponse == null)
                    {
                        return new DiveCANResponse<RequestUploadResponse>
                        {
                            Success = false,
                            ErrorCode = REQUEST_UPLOAD_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] RequestUploadResponseMessage format incorrect."
                        };
                    }
                    return new DiveCANResponse<RequestUploadResponse>
                    {
                        Success = true,
                        Response = requestUploadResponse
                    };
                case 0x7F: // NegativeResponse
                    var negativeResponce = NegativeResponse.Parse(message.Data);
                    if (negativeResponce == null)
                    {
                        return new DiveCANResponse<RequestUploadResponse>
                        {
                            Success = false,
                            ErrorCode = NEGATIVE_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] Error: Negative Response Parse fail."
                        };
                    }
                    return new DiveCANResponse<RequestUploadResponse>
                    {
                        Success = true,
                        NegativeResponse = negativeResponce
                    };
            }

            return new DiveCANResponse<RequestUploadResponse>
            {
                Success = false,
                ErrorCode = UNKNOWN_SERVICE,
                ErrorMessage = $"[DiveCANTransport] Error: Unexpected ServiceMessage. RequestUploadResponse [{message.Data[0]}]"
            };
        }

        /// <summary>
        /// Reads one frame and passes it to ProcessResultForExpectTransferDataResponse.
        /// DownloadAsync and UploadAsync both use it for every block.
        /// </summary>
        private static async Task<DiveCANResponse<TransferDataResponse>> ExpectTransferDataResponseAsync(IDiveComputerDataLink dataLink, int timeoutMs)
        {
            var dataLinkReadResult = await dataLink.readFrameAsync(timeoutMs);

            return ProcessResultForExpectTransferDataResponse(dataLinkReadResult);
        }

        /// <summary>
        /// Checks one frame as a TransferData reply. On upload, its Response.Data holds the block
        /// payload; on download, the reply is only an acknowledgement. A read failure is also
        /// written to the trace log before it is passed on.
        /// </summary>
        public static DiveCANResponse<TransferDataResponse> ProcessResultForExpectTransferDataResponse(DataLinkReadResult<byte[]> dataLinkReadResult)
        {
            if (!dataLinkReadResult.Success)
            {
                LogManager.Trace($"Firmware update Failed ExpectTransferDataResponseAsync: read result '{dataLinkReadResult.ErrorCode} {dataLinkReadResult.ErrorMessage}'");
                return new DiveCANResponse<TransferDataResponse>().PropagateErrorFrom(dataLinkReadResult);
            }

            var responseDecode = DiveCanResponseDecoder.DecodeDiveCanResponse(dataLinkReadResult.Data);
            if (!responseDecode.Success)
            {
                return new DiveCANResponse<TransferDataResponse>().PropagateErrorFrom(responseDecode);
            }

            var message = DiveCANLinkMessage.Parse(responseDecode.Data);

            // This handler checks for an unparsable link message and reports it with
            // NEGATIVE_RESPONSE_PARSE_FAIL.
            if (message == null)
            {
                return new DiveCANResponse<TransferDataResponse>
                {
                    ErrorCode = NEGATIVE_RESPONSE_PARSE_FAIL,
                    ErrorMessage = "DiveCAN parse fail.",
                    Success = false
                };
            }

            // 0x76 is the positive TransferData reply, and 0x7F is a negative one.
            switch (message.Data[0])
            {
                case 0x76: // TransferDataResponse
                    var transferDataResponse = TransferDataResponse.Parse(message.Data);

                    if (transferDataResponse == null)
                    {
                        LogManager.Trace($"{DateTime.Now:HH:mm:ss.fff} transferDataResponse == null");

                        return new DiveCANResponse<TransferDataResponse>
                        {
                            Success = false,
                            ErrorCode = TRANSFER_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] Error: transferDataResponse Parse fail."
                        };
                    }

                    return new DiveCANResponse<TransferDataResponse>
                    {
                        Success = true,
                        Response = transferDataResponse
                    };
                case 0x7F: // NegativeResponse
                    var negativeResponce = NegativeResponse.Parse(message.Data);
                    if (negativeResponce == null)
                    {
                        return new DiveCANResponse<TransferDataResponse>
                        {
                            Success = false,
                            ErrorCode = NEGATIVE_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] Error: Negative Response Parse fail."
                        };
                    }

                    LogManager.Trace($"{DateTime.Now:HH:mm:ss.fff}  Neg result Success = true");

                    return new DiveCANResponse<TransferDataResponse>
                    {
                        Success = true,
                        NegativeResponse = negativeResponce
                    };
            }

            LogManager.Trace($"{DateTime.Now:HH:mm:ss.fff} default:");

            return new DiveCANResponse<TransferDataResponse>
            {
                Success = false,
                ErrorCode = UNKNOWN_SERVICE,
                ErrorMessage = $"[DiveCANTransport] Error: Unexpected ServiceMessage. TransferDataResponse [{message.Data[0]}]"
            };
        }

        /// <summary>
        /// Public, so callers can await an RDBI reply after sending their own request or with their
        /// own timeout. It checks the read, the decode and the link parse, then dispatches 0x62 as
        /// a positive reply and 0x7F as a negative one.
        /// </summary>
        public static async Task<DiveCANResponse<ReadDataByIdentifierResponse>> ExpectRdbiResponse(IDiveComputerDataLink dataLink, int timeoutMs)
        {
            // ConfigureAwait(true) keeps the continuation on the captured context.
            var dataLinkReadResult = await dataLink.readFrameAsync(timeoutMs).ConfigureAwait(true);

            if (!dataLinkReadResult.Success)
            {
                return new DiveCANResponse<ReadDataByIdentifierResponse>().PropagateErrorFrom(dataLinkReadResult);
            }

            var responseDecode = DiveCanResponseDecoder.DecodeDiveCanResponse(dataLinkReadResult.Data);
            if (!responseDecode.Success)
            {
                return new DiveCANResponse<ReadDataByIdentifierResponse>().PropagateErrorFrom(responseDecode);
            }

            var message = DiveCANLinkMessage.Parse(responseDecode.Data);

            // An unparsable link message becomes a RESPONSE_PARSE_FAIL error instead of reaching
            // the Data[0] switch.
            if (message == null)
            {
                return new DiveCANResponse<ReadDataByIdentifierResponse>
                {
                    Success = false,
                    ErrorCode = RESPONSE_PARSE_FAIL,
                    ErrorMessage = "[DiveCANTransport] Error: DiveCAN link message format incorrect."
                };
            }

            // 0x62 is the positive ReadDataByIdentifier reply.
            switch (message.Data[0])
            {
                case 0x62:
                    var rdbiResponse = ReadDataByIdentifierResponse.Parse(message.Data);

                    if (rdbiResponse == null)
                    {
                        return new DiveCANResponse<ReadDataByIdentifierResponse>
                        {
                            Success = false,
                            ErrorCode = RDBI_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] Error: Read Data By Identifier Response format incorrect."
                        };
                    }

                    return new DiveCANResponse<ReadDataByIdentifierResponse>
                    {
                        Success = true,
                        Response = rdbiResponse
                    };
                case 0x7F:
                    var negativeResponse = NegativeResponse.Parse(message.Data);
                    if (negativeResponse == null)
                    {
                        return new DiveCANResponse<ReadDataByIdentifierResponse>
                        {
                            Success = false,
                            ErrorCode = NEGATIVE_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] Error: NegativeResponseMessage format incorrect."
                        };
                    }

                    return new DiveCANResponse<ReadDataByIdentifierResponse>
                    {
                        Success = true,
                        NegativeResponse = negativeResponse
                    };
            }

            return new DiveCANResponse<ReadDataByIdentifierResponse>
            {
                Success = false,
                ErrorCode = UNKNOWN_SERVICE,
                ErrorMessage = $"[DiveCANTransport] Error: Unexpected ServiceMessage. ReadDataByIdentifierResponse [{message.Data[0]}]"
            };
        }

        /// <summary>
        /// Same pattern as ExpectRdbiResponse for WriteDataByIdentifier: 0x6E is a positive reply
        /// and 0x7F a negative one. Any other byte gives UNKNOWN_SERVICE.
        /// </summary>
        public static async Task<DiveCANResponse<WriteDataByIdentifierResponse>> ExpectWdbiResponse(IDiveComputerDataLink dataLink, int timeoutMs)
        {
            var dataLinkReadResult = await dataLink.readFrameAsync(timeoutMs);
            if (!dataLinkReadResult.Success)
            {
                return new DiveCANResponse<WriteDataByIdentifierResponse>().PropagateErrorFrom(dataLinkReadResult);
            }

            var responseDecode = DiveCanResponseDecoder.DecodeDiveCanResponse(dataLinkReadResult.Data);
            if (!responseDecode.Success)
            {
                return new DiveCANResponse<WriteDataByIdentifierResponse>().PropagateErrorFrom(responseDecode);
            }

            var message = DiveCANLinkMessage.Parse(responseDecode.Data);

            // No null check on the parsed message comes before this switch.
            switch (message.Data[0])
            {
                case 0x6E:

                    var wdbiResponse = WriteDataByIdentifierResponse.Parse(message.Data);

                    if (wdbiResponse == null)
                    {
                        return new DiveCANResponse<WriteDataByIdentifierResponse>
                        {
                            Success = false,
                            ErrorCode = RDBI_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] Error: Read Data By Identifier Response format incorrect."
                        };
                    }

                    return new DiveCANResponse<WriteDataByIdentifierResponse>
                    {
                        Success = true,
                        Response = wdbiResponse
                    };
                case 0x7F:
                    var negativeResponse = NegativeResponse.Parse(message.Data);
                    if (negativeResponse == null)
                    {
                        return new DiveCANResponse<WriteDataByIdentifierResponse>
                        {
                            Success = false,
                            ErrorCode = NEGATIVE_RESPONSE_PARSE_FAIL,
                            ErrorMessage = "[DiveCANTransport] Error: NegativeResponseMessage format incorrect."
                        };
                    }

                    return new DiveCANResponse<WriteDataByIdentifierResponse>
                    {
                        Success = true,
                        NegativeResponse = negativeResponse
                    };
            }

            return new DiveCANResponse<WriteDataByIdentifierResponse>
            {
                Success = false,
                ErrorCode = UNKNOWN_SERVICE,
                ErrorMessage = $"[DiveCANTransport] Error: Unexpected ServiceMessage. WriteDataByIdentifierResponse [{message.Data[0]}]"
            };
        }

        /// <summary>
        /// Every request goes out through here: remap the target, build the link message, patch its
        /// length field, SLIP-encode it and send it. The link's result is returned as it is.
        /// </summary>
        private static async Task<DataLinkSendResult> sendDCLinkMessageAsync(int sourceAddress, int targetAddress, int messageType, byte[] dataGram, IDiveComputerDataLink dataLink)
        {
            // Target address 129 is always sent as 128; every other address is used unchanged.
            if (targetAddress == 129) targetAddress = 128;
            // The SLIP encoding is applied after the length patch, so the encoded bytes contain
            // the patched length.
            var sendMessageBytes = SLIPUtil.Encode(datagramHack(new DiveCANLinkMessage(sourceAddress, targetAddress, messageType, dataGram)));
            var result = await dataLink.SendAsync(sendMessageBytes).ConfigureAwait(false);
            // SendAsync uses ConfigureAwait(false), so this await runs before the result goes back
            // to the caller, and the caller's next read starts from there.
            await new WaitForUpdate(); // go back to main thread
            return result;
        }

        /// <summary>
        /// Returns a copy of the message's DataGram with bytes 2 and 3 overwritten by Data.Length +
        /// 1, stored as low byte then high byte. The message itself is left unchanged. The DataGram
        /// must be at least four bytes long.
        /// </summary>
        public static Byte[] datagramHack(DiveCANLinkMessage message)
        {
            var representableData = new Byte[message.DataGram.Length];
            message.DataGram.CopyTo(representableData, 0);
            // Example: Data of 300 bytes gives dataSize 301 (0x12D), so byte 3 becomes 0x01 and
            // byte 2 becomes 0x2D.
            var dataSize = message.Data.Length + 1;
            // Integer division yields the high byte. Sizes above 0xFFFF don't fit, and the byte
            // cast keeps only the low eight bits of this value.
            var firstByte = dataSize / 0x100;
            representableData[3] = (byte)(firstByte);
            // Subtracting the high part leaves the low byte, the same as dataSize % 0x100.
            var secondByte = dataSize - firstByte * 0x100;
            representableData[2] = (byte)(secondByte);
            return representableData;
        }
    }
}
