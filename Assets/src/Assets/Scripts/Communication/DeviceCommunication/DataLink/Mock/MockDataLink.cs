/*
 * Stands in for a real data link using a script of canned replies. SendAsync SLIP-decodes the
 * request, asks the script for replies, queues each one and raises OnFrameReady for each.
 * readFrameAsync takes one queued reply, or returns a failed result with code -100 when the queue
 * is empty. A request that cannot be decoded queues one empty successful frame, so later replies
 * stay matched to later requests. The script checks its lines in list order and uses the first
 * match. A line matches on a prefix of the request, skipping ignored offsets, and its reply can
 * copy chosen request bytes into the canned reply. The synchronous ReadFrame and Send throw
 * NotSupportedException.
 */
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Helpers.SLIP;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Assets.Scripts.Communication.DeviceCommunication.DataLink.Mock
{
    public class MockDataLink : IDiveComputerDataLink
    {
        public int ConnectionType { get; }
        /// <summary>
        /// The protocol is fixed at 1, while the connection type comes from the constructor.
        /// </summary>
        public int ConnectionProtocol => 1;
        public int FramesReady => _readQueue.Count;
        private MockDataLinkScript _script;
        public MockDataLink(int connectionType, MockDataLinkScript script)
        {
            ConnectionType = connectionType;
            _script = script;
        }

        /// <summary>
        /// Guards _readQueue between SendAsync and readFrameAsync. FramesReady and
        /// GetFramesAvailable read Count without taking it.
        /// </summary>
        object qlock = new object();
        public Queue<DataLinkReadResult<byte[]>> _readQueue = new Queue<DataLinkReadResult<byte[]>>();

        #region IDiveComputerDataLink
        public event EventHandler<string> OnDeviceDisconnected;
        public event EventHandler OnFrameReady;

        /// <summary>
        /// None of these async methods awaits anything, so each returned task is already complete.
        /// </summary>
        public async Task<DisconnectFromDiveComputerResult> Disconnect()
        {
            LogManager.Trace("Disconecting using mock");

            return new DisconnectFromDiveComputerResult();
        }
        public async Task<DataLinkReadResult<byte[]>> readFrameAsync(int timeoutMs)
        {
            LogManager.Trace("Reading frame using mock");
            lock (qlock)
            {
                if (_readQueue.Count > 0)
                    return _readQueue.Dequeue();
            }

            // Success is left false and Data null, so callers see a failed read rather than an
            // empty frame.
            return new DataLinkReadResult<byte[]>
            {
                ErrorCode = -100,
                ErrorMessage = "Timeout (mock q empty)"
            };
        }

        public async Task<DataLinkSendResult> SendAsync(byte[] bytes)
        {
            // Requests must be SLIP-framed with a closing end byte, or Decode returns null.
            var decoded = SLIPUtil.Decode(bytes);
            if (decoded == null)
            {
                // malformed request - respond with something to prevent subsequent misaligned replies
                lock(qlock)
                    _readQueue.Enqueue(new DataLinkReadResult<byte[]> { Success = true, Data = new byte[0] });
                return new DataLinkSendResult { Success = true };
            }

            lock(qlock) {
                foreach (var result in _script.GetReplies(decoded))
                {
                    _readQueue.Enqueue(result);
                    // Handlers run synchronously while qlock is held, once for each reply added.
                    OnFrameReady?.Invoke(this, EventArgs.Empty);
                }
            }

            return new DataLinkSendResult { Success = true };
        }

        public async Task<int> GetFramesAvailable()
        {
            return _readQueue.Count;
        }

        public DataLinkReadResult<byte[]> ReadFrame(int timeout)
        {
            throw new NotSupportedException();
        }

        public DataLinkSendResult Send(byte[] bytes)
        {
            throw new NotSupportedException();
        }
        #endregion
    }

    public class MockDataLinkScript
    {
        private readonly List<MockDataLinkLine> _lines;

        public MockDataLinkScript(List<MockDataLinkLine> lines)
        {
            _lines = lines;
        }

        /// <summary>
        /// Only the first matching line is used, and later lines are never checked. With no match,
        /// nothing is queued and later reads time out.
        /// </summary>
        public IEnumerable<DataLinkReadResult<byte[]>> GetReplies(byte[] decodedBytes)
        {
            foreach (var line in _lines)
            {
                if (line.Match(decodedBytes))
                {
                    return line.GetReply(decodedBytes);
                }
            }
            return new DataLinkReadResult<byte[]>[0];
        }
    }
    public class MockDataLinkLine
    {
        public byte[] MatchMessage { get; set; }
        /// <summary>
        /// Indexes into MatchMessage whose bytes are not compared. The array must not be null,
        /// because Match walks it.
        /// </summary>
        public uint[] MatchIgnoreOffsets { get; set; }
        public byte[] ReplyBytes { get; set; }

        // This allows us to return portions of the received messages in the response
        // The tuple is <request index, reply index>, we'll reflect the byte at the request index to the reply index
        public Tuple<uint,uint>[] ReflectedReplyBytes { get; set; }

        /// <summary>
        /// Compares only the first MatchMessage.Length bytes, so longer requests can still match.
        /// For example, MatchMessage [1, 2, 3] with offset 1 ignored matches the request [1, 9, 3,
        /// 7].
        /// </summary>
        public bool Match(byte[] decodedBytes)
        {
            // guard clause - too few bytes to match
            if (decodedBytes.Length < MatchMessage.Length)
            {
                return false;
            }

            // Duplicate offsets collapse into a single entry.
            var ignoreLookup = new SortedSet<uint>();
            foreach (var offset in MatchIgnoreOffsets)
            {
                if (ignoreLookup.Contains(offset))
                {
                    continue;
                }

                ignoreLookup.Add(offset);
            }
            for(uint i=0; i < MatchMessage.Length; i++)
            {
                if (ignoreLookup.Contains(i))
                {
                    continue;
                }
                if (MatchMessage[i] != decodedBytes[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Works on a copy of ReplyBytes so the script line is unchanged across calls. Pairs whose
        /// request or reply index is out of range are logged and skipped. For example, ReplyBytes
        /// [0A 00 00] with the pair (2, 1) and request [05 06 07] gives [0A 07 00]. The result is
        /// always exactly one successful frame, and ReflectedReplyBytes must not be null.
        /// </summary>
        public IEnumerable<DataLinkReadResult<byte[]>> GetReply(byte[] decodedBytes)
        {

            List<byte> computedReplyBytes = new List<byte>(ReplyBytes);

            foreach(var byte_pair in ReflectedReplyBytes)
            {
                if (byte_pair.Item1 > decodedBytes.Length -1)
                {
                    LogManager.Trace("Tried to replace a byte in a reply with an index that's too big for the input!");
                    continue;
                }
                if (byte_pair.Item2 > computedReplyBytes.Count - 1)
                {
                    LogManager.Trace("Tried to replace a byte in a reply with an index that's too big for the output!");
                    continue;
                }

                computedReplyBytes[(int)byte_pair.Item2] = decodedBytes[(int)byte_pair.Item1];
            }
            return new List<DataLinkReadResult<byte[]>>()
            {
                new DataLinkReadResult<byte[]>(){ Success = true, Data = computedReplyBytes.ToArray()}
            };
        }
    }
}
