/*
 * Holds one feedback record: sender id and type, subject, date, body text and a byte flag for
 * whether it was solved.
 */
using System;

namespace LorvoNia.Helpers
{
    public class FeedBack
    {
      public int id { get; set; }
        public string UserID { get; set; }
        public string  UserType { get; set; }
        public string Subject { get; set; }
        public DateTime FeedBackDate { get; set; }
        public string FeedBackBody { get; set; }
        public byte Solved_or_Not { get; set; }
    }
}
