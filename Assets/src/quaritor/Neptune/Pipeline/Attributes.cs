/*
 * Declares two empty marker attributes, PreBatchBehaviour and PostBatchBehaviour, that carry no
 * data.
 */
using System;

namespace quaritor.Neptune.Pipeline
{
    public class PreBatchBehaviourAttribute : Attribute
    {
    }

    public class PostBatchBehaviourAttribute : Attribute
    {
    }
}
