// Stand-in for the game server: the profile area's state (SMS codes for binding, feedback sent to service).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerState
    {
        // The last SMS code sent for binding a phone: the number it went to and when.
        public string SmsMobile;
        public string SmsCode;
        public DateTime SmsTime;
    }

    public partial class WorldState
    {
        public List<Feedback> Feedbacks = new List<Feedback>();
    }
}
