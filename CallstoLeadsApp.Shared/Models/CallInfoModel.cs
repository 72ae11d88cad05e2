/*
 * Plain data holder for one call's number, time, duration, type and audio path; its string
 * properties start as null.
 */
using System;

namespace CallstoLeadsApp.Shared.Models
{
    /// <summary>
    /// Model for call information
    /// </summary>
    public class CallInfoModel
    {
        public string PhoneNumber { get; set; }
        public DateTime CallTime { get; set; }
        public int CallDuration { get; set; }
        public string CallType { get; set; }
        public string AudioFilePath { get; set; }
    }
}
