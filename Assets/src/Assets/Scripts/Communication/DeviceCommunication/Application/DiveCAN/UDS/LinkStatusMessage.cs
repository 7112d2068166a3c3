/*
 * Holds link status messages as constants, each written as a numeric code, a comma, then readable
 * text. Some texts carry composite-format placeholders such as {0}, which are filled in with
 * values before the text is shown. The codes fall into blocks by operation: connecting, scanning,
 * downloading, uploading, listing devices and diagnostic requests.
 */
namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS {
    public static class LinkStatusMessage {
        /// <summary>
        /// Codes below 100 are failures that belong to no single operation: either the response
        /// never arrived or the command was not recognised.
        /// </summary>
        public const string RESPONSE_TIMEOUT_ERROR = "50,Wait for dive computer response timed out.";
        public const string COMMAND_FORMAT_ERROR = "55,Command format not recognized.";
        
        /// <summary>
        /// Connection messages use the 100s. Codes 100 to 125 report progress or success, and codes
        /// from 150 up report a missing adapter or radio, a failure, a timeout, or an existing
        /// connection.
        /// </summary>
        public const string CONNECTING = "100,Connecting to dive computer...";
        /// <summary>
        /// There is one connected message per link type, so a listener can tell which route
        /// succeeded from the code alone, 105 or 106.
        /// </summary>
        public const string CONNECTED_TORDEFEN = "105,Tordefen connection to dive computer.";
        public const string CONNECTED_DIVE_CAN = "106,Dive CAN connection to dive computer.";
        public const string CONNECT_PREVIOUS = "125,Connecting to previous dive computer.";
        public const string NO_IRDA_ADAPTER = "150,IrDA adapter not available.";
        public const string NO_BLUETOOTH_RADIO = "151,Bluetooth radio not available.";
        public const string CONNECT_ERROR = "160,Connect to dive computer failed.";
        public const string CONNECT_TIMEOUT_ERROR = "170,Connect to dive computer timed out.";
        public const string ALREADY_CONNECTED = "180,Dive computer already connected.";
        
        /// <summary>
        /// Scan messages sit among the connection codes: 110 and 115 report progress, and 175 and
        /// 190 report failures.
        /// </summary>
        public const string SCANNING = "110,Scanning for dive computer...";
        public const string FOUND_DEVICE = "115,Scan found dive computer.";
        public const string SCAN_FOUND_NO_DEVICES_ERROR = "175,Scan found no dive computers.";
        public const string SCAN_ERROR = "190,Scan for dive computer failed.";
        
        /// <summary>
        /// Download messages use the 200s. Code 205 means success, and codes from 255 up cover a
        /// general failure, a file write failure, a bad checksum and a timeout.
        /// </summary>
        public const string RECEIVING = "200,Downloading from dive computer...";
        public const string RECEIVE_COMPLETE = "205,Download from dive computer complete.";
        public const string RECEIVE_ERROR = "255,Download from dive computer failed.";
        public const string RECEIVE_FILE_WRITE_ERROR = "265,Write download data to file failed.";
        public const string RECEIVE_CHECKSUM_ERROR = "270,Download data failed checksum.";
        public const string RECEIVE_TIMEOUT = "275,Download from dive computer timed out.";
        
        /// <summary>
        /// Upload messages use the 300s. Codes 305 and 310 report progress and completion, and
        /// codes from 350 up each name one way the send can be rejected or fail.
        /// </summary>
        public const string SENDING = "305,Sending to dive computer...";
        public const string SEND_COMPLETE = "310,Send to dive computer complete.";
        public const string SEND_ERROR = "350,Send to dive computer failed.";
        public const string SEND_BEGIN_ERROR = "355,Send rejected by dive computer.";
        public const string SEND_SIZE_ERROR = "360,Send data size rejected by dive computer.";
        public const string SEND_CRC_ERROR = "365,Send data failed CRC check.";
        public const string SEND_FILE_READ_ERROR = "370,Read send data from file failed.";
        public const string SEND_FILE_VERSION_ERROR = "375,Send data version rejected by dive computer.";
        
        public const string DEVICELISTING = "400,Listing Dive CAN devices...";
        /// <summary>
        /// Filling this text takes thirteen values, {0} through {12}, in the order they appear; the
        /// DF, UL, HT and LANG labels stay fixed around them.
        /// </summary>
        public const string DEVICELIST_RESULT = "405,{0}, {1}, {2} {3}, {4}, DF={5} {6} {7}, UL={8} {9} {10} HT={11} LANG={12}";
        /// <summary>
        /// {0} takes the device count, so a count of 3 gives "410,3 device(s) found."
        /// </summary>
        public const string DEVICELIST_END = "410,{0} device(s) found.";        
        public const string DEVICELIST_ERROR = "425,Could not retrive device list.";
        
        /// <summary>
        /// Diagnostic request messages use the 500s in blocks of ten: UDS at 500, WDBI at 510 and
        /// RDBI at 520. Within each block, +0 means sent, +1 response, +5 error and +6 negative
        /// response.
        /// </summary>
        public const string UDS_SENT = "500,UDS message sent.";
        /// <summary>
        /// The UDS response, the UDS negative response and the RDBI response take their text from
        /// {0}; the WDBI response text is fixed.
        /// </summary>
        public const string UDS_RESPONSE = "501,{0}";
        public const string UDS_ERROR = "505,UDS message error.";
        public const string UDS_NEG_RES_ERROR = "506,{0}";
        
        public const string WDBI_SENT = "510,WDBI message sent.";
        public const string WDBI_RESPONSE = "511,WDBI returned successfully.";
        public const string WDBI_ERROR = "515,WDBI message error.";
        public const string WDBI_NEG_RES_ERROR = "516,WDBI returned a negative response.";

        public const string RDBI_SENT = "520,RDBI message sent.";
        public const string RDBI_RESPONSE = "521,{0}";
        public const string RDBI_ERROR = "525,RDBI message error.";
        public const string RDBI_NEG_RES_ERROR = "526,RDBI returned a negative response.";
    }
}
