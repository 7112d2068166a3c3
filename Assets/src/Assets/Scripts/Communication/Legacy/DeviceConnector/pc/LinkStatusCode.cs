/*
 * Defines integer status codes for the legacy device link, grouped by activity into numeric
 * ranges. General errors sit in the 50s, connecting and scanning between 99 and 190, download in
 * the 200s and upload in the 300s. Device listing uses the 400s, UDS, WDBI and RDBI requests use
 * the 500s, and an unlock error sits at 600.
 */
namespace Assets.Scripts.Communication.Legacy.DeviceConnector.pc
{
	public class LinkStatusCode
	{
		//ERRORS AND NORMAL STATES
		public const int RESPONSE_TIMEOUT_ERROR = 50;
		public const int COMMAND_FORMAT_ERROR = 55;
		public const int CONNECTOR_UNABLE_TO_LAUNCH = 60;
		
		//CONNECT MESSAGES AND ERRORS
		public const int DIVE_COMPUTER_DISCONNECTED = 99;
		/// <summary>
		/// Connect codes share the 100s with the scan codes 110, 115, 175 and 190, so a range check
		/// alone cannot tell the two groups apart.
		/// </summary>
		public const int CONNECTING = 100;
		public const int CONNECTED_TORDEFEN = 105;
		public const int CONNECTED_DIVE_CAN = 106;
		public const int CONNECT_DETAILS = 120;
		public const int CONNECT_PREVIOUS = 125;
		public const int NO_IRDA_ADAPTER = 150;
		public const int NO_BLUETOOTH_RADIO = 151;
		public const int CONNECT_ERROR = 160;
		public const int CONNECT_TIMEOUT_ERROR = 170;
		public const int ALREADY_CONNECTED = 180;
		/// <summary>
		/// 161 and 162 are declared after 180 but sit numerically next to CONNECT_ERROR 160.
		/// </summary>
		public const int CONNECT_ERROR_NO_SERVICE = 161;
		public const int CONNECT_ERROR_NO_CHARACTERISTIC = 162;
		
		//SCAN MESSAGES AND ERRORS
		public const int SCANNING = 110;
		public const int FOUND_DEVICE = 115;
		public const int SCAN_FOUND_NO_DEVICES_ERROR = 175;
		public const int SCAN_ERROR = 190;
		
		//DOWNLOAD MESSAGES AND ERRORS
		public const int RECEIVING = 200;
		/// <summary>
		/// In the download and upload groups the progress codes come first (200, 205 and 305, 310),
		/// and the codes from x50 up are errors.
		/// </summary>
		public const int RECEIVE_COMPLETE = 205;
		public const int RECEIVE_ERROR = 255;
		public const int RECEIVE_FILE_WRITE_ERROR = 265;
		public const int RECEIVE_CHECKSUM_ERROR = 270;
		public const int RECEIVE_TIMEOUT = 275;
		
		//UPLOAD MESSAGES AND ERRORS
		public const int SENDING = 305;
		public const int SEND_COMPLETE = 310;
		public const int SEND_ERROR = 350;
		public const int SEND_BEGIN_ERROR = 355;
		public const int SEND_SIZE_ERROR = 360;
		public const int SEND_CRC_ERROR = 365;
		public const int SEND_FILE_READ_ERROR = 370;
		public const int SEND_FILE_VERSION_ERROR = 375;
		public const int SEND_MISSING_PROCESS = 380;
		
		//CHECK CONNECT MESSAGES AND ERRORS
		public const int DEVICELISTING = 400;
		/// <summary>
		/// Listing codes run 400 to 410 in order, with the error set apart at 425.
		/// </summary>
		public const int DEVICELIST_RESULT = 405;
		public const int DEVICELIST_END = 410;
		public const int DEVICELIST_ERROR = 425;
		
		//UDS REQUEST MESSAGES AND ERRORS
		public const int UDS_SENT = 500;
		/// <summary>
		/// Each request group follows one layout: base for sent, +1 for response, +5 for error and
		/// +6 for negative response, as with WDBI at 510, 511, 515 and 516.
		/// </summary>
		public const int UDS_RESPONSE = 501;
		public const int UDS_ERROR = 505;
		public const int UDS_NEG_RES_ERROR = 506;
		
		//WDBI REQUEST MESSAGES AND ERRORS
		public const int WDBI_SENT = 510;
		public const int WDBI_RESPONSE = 511;
		public const int WDBI_ERROR = 515;
		public const int WDBI_NEG_RES_ERROR = 516;
		
		//RDBI REQUEST MESSAGES AND ERRORS
		public const int RDBI_SENT = 520;
		public const int RDBI_RESPONSE = 521;
		public const int RDBI_ERROR = 525;
		public const int RDBI_NEG_RES_ERROR = 526;
		
		//WDBI lock messages and errors.
		public const int WDBI_UNLOCK_CODE_ERROR = 600;

		
	}
}
