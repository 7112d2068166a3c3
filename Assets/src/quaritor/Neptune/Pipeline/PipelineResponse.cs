/*
 * Defines the data carried through a pipeline run: a list of items, a property bag and accumulated
 * messages, all initialised non-null. BehaviourContext adds the running behaviour's type and the
 * pipeline id, and AddMessage stamps both onto each message. AddError builds on AddMessage by
 * marking the message as an error and attaching the current stack trace. PipelineResponse reports
 * errors by filtering the messages on each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace quaritor.Neptune.Pipeline
{
    [Serializable]
    public class ContextItemList<T> : IContext
    {
        public List<T> Items { get; set; } = new List<T>();
        public PropData PropData { get; set; } = new PropData();
        public List<Message> Messages { get; set; } = new List<Message>();
    }

    [Serializable]
    public class BehaviourContext<TSubject> : ContextItemList<TSubject>
    {
        public Type CurrentBehaviourType { get; set; }
        public string PipelineId { get; set; }

        /// <summary>
        /// CurrentBehaviourType must be set before calling, since its FullName is read without a
        /// null check.
        /// </summary>
        public Message AddMessage(string text, int code = 0)
        {

            var mess = new Message()
            {
                Description = text,
                Code = code,
                Type = CurrentBehaviourType.FullName,
                PipelineId = PipelineId
            };
            Messages.Add(mess);
            return mess;
        }
        public Message AddError(int code, string description)
        {
            var mess = AddMessage(description, code);
            mess.Error = true;
            // Captures the call stack at the point AddError is called.
            mess.StackTrace = Environment.StackTrace;
            return mess;
        }
    }

    public class PipelineResponse<T> : ContextItemList<T>
    {
        public bool HasError => ErrorMessages.Count > 0;
        /// <summary>
        /// Builds a new list on every access, and HasError filters the whole message list each time
        /// it is read.
        /// </summary>
        public List<Message> ErrorMessages => Messages.Where(message => message.Error).ToList();
    }

    [Serializable]
    public class Message
    {
        public string Description { get; set; }
        public int Code { get; set; }
        public string Type { get; set; }
        public string PipelineId { get; set; }
        public bool Error { get; set; }
        public string StackTrace { get; set; }
    }
}
