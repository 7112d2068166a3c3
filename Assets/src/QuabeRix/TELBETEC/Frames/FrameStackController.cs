/*
 * Keeps a stack of frames for navigation. Push adds a stackable frame unless it is already on top,
 * and hides the previous top first if that frame asks to be hidden while covered. PopDownTo
 * removes the frames above a target and the target itself, then shows the new top.
 * PopToTargetFrame does the popping for PopDownTo, and the other members read the stack without
 * changing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuabeRix.TELBETEC.Frames
{
    /// <summary>
    /// Manages the stack of frames, allowing for push and pop operations.
    /// </summary>
    public class FrameStackController
    {
        /// <summary>
        /// Does nothing by default, so the log calls in Push cost only the string building.
        /// </summary>
        private static Action<string> Logger = msg => { };
        readonly Stack<Frame> _frameStack = new Stack<Frame>();

        /// <summary>
        /// ToArray copies in pop order, with the top frame first.
        /// </summary>
        public Frame[] FrameStack => _frameStack.ToArray();

        internal void Push(Frame frame)
        {
            Frame lastFrame = _frameStack.Count > 0 ? _frameStack.Peek() : null;
            // Compares references, so only the exact frame already on top is skipped.
            bool isSameFrame = lastFrame != null && lastFrame == frame;
            Logger($"Pushing Frame[{frame.name}] isSameFrame[{isSameFrame}]");
            // Frames that are not stackable are never recorded, so popping never returns them.
            if (frame.IsStackable && !isSameFrame)
            {
                Frame lastStackFrame = _frameStack.Count > 0 ? _frameStack.Peek() : null;
                Logger("Pushing Frame[" + frame.name + "] lastFrame[" + lastStackFrame?.name + "]");
                if (lastStackFrame != null && lastStackFrame.HideIfStacked)
                {
                    lastStackFrame.Hide();
                }

                _frameStack.Push(frame);
            }
        }

        internal Frame[] PopDownTo(Frame frame)
        {
            List<Frame> result = PopToTargetFrame(frame).ToList();
            // If the target was not in the stack, PopToTargetFrame empties it and this check
            // fails, so the result holds every popped frame but not the target.
            if (_frameStack.Count > 0 && _frameStack.Peek() == frame)
            {
                _frameStack.Pop();
                result.Add(frame);
            }

            Frame lastFrame = _frameStack.Count > 0 ? _frameStack.Peek() : null;
            bool lastFrameHides = lastFrame?.IsStackable ?? lastFrame?.HideIfStacked ?? false;
            if (lastFrame != null & lastFrameHides)
            {
                lastFrame.Show();
            }

            return result.ToArray();
        }

        internal Frame[] PopToTargetFrame(Frame frame, bool include = false)
        {
            List<Frame> frames = new List<Frame>();
            // Stops at the first match from the top; frames below the target stay in the stack.
            while (_frameStack.Count > 0 && _frameStack.Peek() != frame)
            {
                Frame f = _frameStack.Pop();
                frames.Add(f);
            }

            if (include)
            {
                // With include set, the target is added to the result but stays in the stack.
                frames.Add(frame);
            }

            return frames.ToArray();
        }

        public bool IsInStack(Frame frame)
        {
            return _frameStack.Contains(frame);
        }

        internal Frame FirstStackFrame()
        {
            // Enumerating a Stack starts at the top, so First returns the most recently pushed
            // frame, the same one Peek returns.
            return _frameStack.Count > 0 ? _frameStack.First() : null;
        }

        internal Frame LastStackFrame()
        {
            return _frameStack.Count > 0 ? _frameStack.Peek() : null;
        }

        internal int StackCount()
        {
            return _frameStack.Count;
        }

        public string StackInfoString()
        {
            string info = "";
            // Reverse lists the frames from bottom to top, each on a new line followed by a comma.
            foreach (var f in _frameStack.Reverse())
            {
                info += "\n" + f.name + ",";
            }

            return $"StackSize[{_frameStack.Count}]\nStack[{info}]";
        }
    }
}
