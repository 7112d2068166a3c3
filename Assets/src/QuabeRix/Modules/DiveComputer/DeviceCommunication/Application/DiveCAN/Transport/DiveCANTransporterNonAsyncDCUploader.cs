/*
 * Uploads a byte array to a device over a DiveCAN data link using the UDS download sequence:
 * RequestDownload, then numbered TransferData blocks, then RequestTransferExit. Each request is
 * wrapped in a DiveCAN link message, SLIP-encoded and sent. Each reply is read as a single frame
 * and parsed by DiveCANTransport helpers. Everything runs synchronously on the caller's thread,
 * blocking in ReadFrame for up to each timeout, and the outcome arrives through a callback rather
 * than a return value.
 */
using System;
using System.Linq;
using DiveCANNetwork;
using DiveCANNetwork.DiveCAN;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Helpers.SLIP;
using DiveCANNetwork.UDS;
using Newtonsoft.Json;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.Communication.DeviceCommunication.DataLink;
using CalraTo;
using UnityEngine;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.Transport;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.DiveCAN.Transport
{
    public static class DiveCANTransporterNonAsyncDCUploader
    {
        /// <summary>
        /// Each return path calls callback once. Transport or parse failures arrive with Success
        /// false. A device refusal arrives with Success true and NegativeResponse set, so callers
        /// must check NegativeResponse as well. dataBytes must not be null, since its Length is
        /// read before anything is sent.
        /// </summary>
        public static void DownloadToDC(int targetAddress, int dataFormat, uint memAddress, byte[] dataBytes, IDiveComputerDataLink dataLink, EventHandler<TransferProgressEventArgs> onProgress, Action<DiveCANResponse<bool>> callback)
        {
                    
            Debug.Log("DiveCANTransport.Download");
            
            DateTime start = DateTime.Now;
            Debug.Log("DiveCANTransport.Download: Requesting download support");
            // Announces the total length up front so the device learns the transfer size before
            // any data arrives.
            RequestDownloadMessage reqDownload = new RequestDownloadMessage(dataFormat, memAddress, (uint) dataBytes.Length);
            var requestDownloadDataLinkSendResult = SendDcLinkMessage(255, targetAddress, 0, reqDownload.DataGram, dataLink);
            if (!requestDownloadDataLinkSendResult.Success)
            {
                callback(new DiveCANResponse<bool>().PropagateErrorFrom(requestDownloadDataLinkSendResult));
                return;
            }

            Debug.Log("DiveCANTransport.Download: Expecting Download Response");
            // Waits up to 25000 ms for the single frame answering RequestDownload.
            var requestDownloadResponse = ExpectRequestDownloadResponse(dataLink, 25000);
            if (!requestDownloadResponse.Success)
            {
                callback(new DiveCANResponse<bool>().PropagateErrorFrom(requestDownloadResponse));
                return;
            }

            if (requestDownloadResponse.NegativeResponse != null)
            {
                callback(new DiveCANResponse<bool> { Success = true, NegativeResponse = requestDownloadResponse.NegativeResponse });
                return;
            }
            LogManager.Trace("Transfer request response: " + JsonConvert.SerializeObject(requestDownloadResponse));

            // The device's maximum block length also counts the service id and block counter
            // bytes, hence minus 2. Example: a MaxBlockLength of 258 gives 256 bytes per block, so
            // 1000 bytes go as 256, 256, 256 and 232 in blocks 1 to 4.
            uint maxBlocksize = requestDownloadResponse.Response.MaxBlockLength - 2;

            int count = 0;
            int blockNumber = 1;

            // An empty array skips the loop and goes straight to the transfer exit.
            while (count < dataBytes.Length)
            {

                int numberToSend = (int)Math.Min(maxBlocksize, dataBytes.Length - count);
                byte[] toSend = new ArraySegment<byte>(dataBytes, count, numberToSend).ToArray();

                TransferDataMessage transferMessage = new TransferDataMessage(blockNumber, toSend);

                var transferDataLinkSendResult = SendDcLinkMessage(255, targetAddress, 0, transferMessage.DataGram, dataLink);

                if (!transferDataLinkSendResult.Success) 
                {
                    LogManager.Trace("DiveCANTransport.Download(TransferResponse): Transfer failed to download datagram: error message\n" + transferDataLinkSendResult.ToJson(Formatting.Indented));
                    var transferResponseWithErrorPropagation = new DiveCANResponse<bool>().PropagateErrorFrom(transferDataLinkSendResult);
                    transferResponseWithErrorPropagation.ErrorMessage += " (sendDCLinkMessage)";
                    callback(transferResponseWithErrorPropagation);
                    return;
                }

                // Each block waits for its own acknowledgement, up to 10005 ms, before the next is
                // sent.
                var transferResponse = ExpectTransferDataResponse(dataLink, 10005);

                if (!transferResponse.Success)
                {
                    LogManager.Trace("DiveCANTransport.Download(ProgressResponse): Transfer failed error message\n" + transferResponse.ToJson(Formatting.Indented));
                    var expectTransferResponseWithErrorPropagation = new DiveCANResponse<bool>().PropagateErrorFrom(transferResponse);
                    expectTransferResponseWithErrorPropagation.ErrorMessage += " (ExpectTransferDataResponse)";
                    callback(expectTransferResponseWithErrorPropagation);
                    return;
                }

                if (transferResponse.NegativeResponse != null)
                {
                    callback(new DiveCANResponse<bool> { Success = true, NegativeResponse = transferResponse.NegativeResponse });
                    return;
                }

                count += toSend.Length;

                // Reported only after the device accepts the block; the sender is null and the
                // first argument is passed as -1.
                onProgress?.Invoke(null, new TransferProgressEventArgs(-1, count, dataBytes.Length));

                // The counter starts at 1 and wraps from 255 to 0, not to 1, so the 255th block is
                // numbered 255 and the 256th is 0.
                if (blockNumber == 255)
                {
                    blockNumber = 0;
                }
                else
                {
                    blockNumber++;
                }

            }

            Debug.Log("DCanTransport exited loop");

            RequestTransferExitMessage leaveMessage = new RequestTransferExitMessage(null);
            var transferExitRequestResult = SendDcLinkMessage(255, targetAddress, 0, leaveMessage.DataGram, dataLink);
            Debug.Log($"DCT.Download.transferExitRequestResult\n{transferExitRequestResult.ToJson(false)}");

            if (!transferExitRequestResult.Success)
            {
                callback(new DiveCANResponse<bool>().PropagateErrorFrom(transferExitRequestResult));
                return;
            }

            // Only Success of the exit reply decides the outcome here; on success the callback
            // reports Response true.
            var transferExitResponse = ExpectTransferExitResponse(dataLink, 25000);

            if (!transferExitResponse.Success)
            {
                callback(new DiveCANResponse<bool>().PropagateErrorFrom(transferExitResponse));
                return;
            }

            LogManager.Trace($"{DateTime.Now:HH:mm:ss.fff} Download to DC took {DateTime.Now - start} and sent {count} bytes. Expected to send {dataBytes.Length}");
            callback(new DiveCANResponse<bool> { Success = true, Response = true });
        }



        /// <summary>
        /// Same read-one-frame pattern as the other Expect methods, parsed as a transfer exit
        /// reply.
        /// </summary>
        private static DiveCANResponse<RequestTransferExitResponse> ExpectTransferExitResponse(
            IDiveComputerDataLink dataLink,
            int timeout)
        {

            var result = dataLink.ReadFrame(timeout);

            return DiveCANTransport.ProcessRequestTransferExitResponse(result);

        }

        /// <summary>
        /// Wraps the datagram in a DiveCAN link message, converts it with
        /// DiveCANTransport.datagramHack, SLIP-encodes it and sends it, returning the send result
        /// without waiting for a reply.
        /// </summary>
        private static DataLinkSendResult SendDcLinkMessage(int sourceAddress, int targetAddress, int messageType,
            byte[] dataGram, IDiveComputerDataLink dataLink)
        {
            // Target address 129 is sent as 128; any other address passes through unchanged.
            if (targetAddress == 129)
            {
                targetAddress = 128;
            }

            DiveCANLinkMessage dcLinkMsg = new DiveCANLinkMessage(sourceAddress, targetAddress, messageType, dataGram);
            SLIPDatagram toSend = DiveCANTransport.datagramHack(dcLinkMsg);


            var encoded = SLIPUtil.Encode(toSend);
            return dataLink.Send(encoded);


        }

        private static DiveCANResponse<TransferDataResponse> ExpectTransferDataResponse(
        IDiveComputerDataLink dataLink, int timeoutMs)
        {
            // Reads exactly one frame within timeoutMs and hands it, success or failure, to
            // DiveCANTransport for parsing into a TransferDataResponse.
            var result = dataLink.ReadFrame(timeoutMs);

            return DiveCANTransport.ProcessResultForExpectTransferDataResponse(result);

        }


        private static DiveCANResponse<RequestDownloadResponse> ExpectRequestDownloadResponse(
            IDiveComputerDataLink dataLink,
            int timeoutMs)
        {
            var result = dataLink.ReadFrame(timeoutMs);
            return DiveCANTransport.ExpectedRequestDownloadResultProcess(result);
        }

    }

    /// <summary>
    /// Response object pairing the IResponseDTO status fields with a byte payload in Data.
    /// </summary>
    public class SlipDecodeResponse : IResponseDTO

    {
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }

        public byte[] Data { get; set; }


    }

}
