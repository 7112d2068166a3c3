/*
 * Splits outgoing messages into Bluetooth LE frames of at most 59 bytes, each with a two-byte
 * header holding the total frame count and the frame index, and reassembles incoming frames that
 * use the same header. On iPhone each frame is written at once. On Android, frames go into a
 * static queue, and the next one is written only after BluetoothDeviceScript reports that the
 * previous write succeeded. All state is static, so every caller and device shares one queue and
 * one receive buffer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Plugins;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;

namespace Assets.Scripts.Communication.Legacy.DeviceConnector.mobile.Helpers
{
	public class BluetoothLEChunker
	{
		private static List<byte[]> sendData = new List<byte[]>();

		public const string TRANSFER_SERVICE_UUID = "FE25C237-0ECE-443C-B0AA-E02033E7029D";
		public const string TRANSFER_CHARACTERISTIC_UUID = "27B7570B-359E-45A3-91BB-CF7E70049BD2";

		public const int NOTIFY_MTU = 59;
		public const int HEADER_FRAMES_OFFSET = 2;
		private static byte[] dataToSend;
		private static int sendDataIndex ;
		private static List<byte> _bt_receiveDataBuffer;
		static bool sendingInProgress = false;

		static string _device;
		static IBluetoothLEHardwareInterface _bluetoothLeHardware;

		/// <summary>
		/// Drives the Android queue. Success writes the next frame using the device and hardware
		/// saved by the last send call, and failure drops the remaining frames and stops listening.
		/// </summary>
		static Action<bool> OnMessageSent = lastsuccessful =>
		{
			if (lastsuccessful)
				SendNextPiece (_device, _bluetoothLeHardware);
			else
			{
				sendData.Clear();
				sendingInProgress = false;
				BluetoothDeviceScript.OnMessageSent -= OnMessageSent;
			}
		};
        
		public static void send(byte[] data, string device, IBluetoothLEHardwareInterface bluetoothLeHardware) {
			_device = device;
			_bluetoothLeHardware = bluetoothLeHardware;
			// Removing the handler before adding it keeps a single subscription across repeated
			// sends.
			BluetoothDeviceScript.OnMessageSent -= OnMessageSent;
			BluetoothDeviceScript.OnMessageSent += OnMessageSent;
			
			var expectedFrames = 1;
			var index = 0;
			
			dataToSend = data;
			sendDataIndex = 0;
			
			// Each frame holds 59 - 2 = 57 payload bytes. For example, 130 bytes give ceil(130/57)
			// = 3 frames of 59, 59 and 18 bytes, and the count and index are cast to byte.
			if (dataToSend.Length > NOTIFY_MTU - HEADER_FRAMES_OFFSET) {
				expectedFrames = (int) Math.Ceiling((float) dataToSend.Length / (NOTIFY_MTU - HEADER_FRAMES_OFFSET));
			}

			// An empty array skips the loop and writes nothing.
			while (sendDataIndex < dataToSend.Length) {
				
				var len = dataToSend.Length - sendDataIndex + HEADER_FRAMES_OFFSET;
				
				if (len > NOTIFY_MTU)
					len = NOTIFY_MTU;

				var pak = new byte[len - HEADER_FRAMES_OFFSET];
				
				Array.Copy(dataToSend, sendDataIndex, pak, 0, len - HEADER_FRAMES_OFFSET);

				var newPak = new byte[HEADER_FRAMES_OFFSET];
				newPak[0] = (byte) expectedFrames;
				newPak[1] = (byte) index++;
				var cmmdSend = new byte[len];
				newPak.CopyTo(cmmdSend, 0);
				pak.CopyTo(cmmdSend, newPak.Length);
				WriteCommand(cmmdSend, false, device, bluetoothLeHardware);

				sendDataIndex += len - HEADER_FRAMES_OFFSET;
			}

		}

		public static void WriteCommand(byte[] command, bool response, string device, IBluetoothLEHardwareInterface bluetoothLeHardware)
		{
			// Platforms other than iPhone and Android write nothing.
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					bluetoothLeHardware.WriteCharacteristic(device, TRANSFER_SERVICE_UUID, TRANSFER_CHARACTERISTIC_UUID, command, command.Length, response, null);
					break;
				case RuntimePlatform.Android:
					SendLargeDataQueue(command, device, bluetoothLeHardware);
					break;
			}
		}

        static void SendLargeDataQueue(byte[] piece, string device, IBluetoothLEHardwareInterface bluetoothLeHardware)
        {
            sendData.Add(piece);

            // Only the first queued piece starts a write; later pieces wait for the OnMessageSent
            // callback.
            if (!sendingInProgress)
            {
                sendingInProgress = true;
                SendNextPiece(device, bluetoothLeHardware);
            }
        }

        static void SendNextPiece(string device, IBluetoothLEHardwareInterface bluetoothLeHardware)
        {
            if (sendData.Count > 0)
            {
                var dataThisPass = sendData[0];
                 bluetoothLeHardware.WriteCharacteristic(device, TRANSFER_SERVICE_UUID, TRANSFER_CHARACTERISTIC_UUID, dataThisPass, dataThisPass.Length, false, null);
                sendData.RemoveAt(0);
            }
            else
            {
                // Once the queue is drained, the flag and the subscription are reset, and the next
                // send subscribes again.
                sendingInProgress = false;
                BluetoothDeviceScript.OnMessageSent -= OnMessageSent;
            }
        }

		/// <summary>
		/// Expects at least two bytes. Frame 0 starts a fresh buffer and later frames append to it.
		/// The whole buffer is returned only when count equals index + 1, and an empty list
		/// otherwise: for headers (3,0), (3,1) and (3,2), the first two calls return empty and the
		/// third returns all payload bytes. A final frame that arrives before any frame 0 returns
		/// null.
		/// </summary>
		public static List<byte> unpackrecievedData(byte[] data)
		{
			var bytesWithCount = new byte[2];
			bytesWithCount[0] = data[0];
			bytesWithCount[1] = data[1];

			var dt = new byte[data.Length - HEADER_FRAMES_OFFSET];
			Array.Copy(data, HEADER_FRAMES_OFFSET, dt, 0, (data.Length - HEADER_FRAMES_OFFSET));

			if (bytesWithCount[1] == 0) {
				_bt_receiveDataBuffer = new List<byte> ();
				foreach (var b in dt)
					_bt_receiveDataBuffer.Add (b);
			} else if (_bt_receiveDataBuffer != null) {
				foreach (var b in dt)
					_bt_receiveDataBuffer.Add (b);
			}

            if (bytesWithCount[0] == bytesWithCount[1] + 1) {
				return _bt_receiveDataBuffer;
			} else {
				Debug.Log ("I didn't like the header bytes");
				return new List<byte> ();
			}
		}
	}
}
