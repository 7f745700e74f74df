/*
 * Records one ping's send time, pending and timeout flags, milliseconds and size.
 */
using System;

namespace PingGraph
{
    [Serializable]
    public class PingInfo
    {
        public DateTime whenSent;
        public bool pending;
        public bool timeout;
        public int milliseconds;
        public int size;
    }
}
