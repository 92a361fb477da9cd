/*
 * Outcome of a server save: success and add flags, the saved record's Id and a set of error
 * messages; Errors starts empty and ignores duplicate messages.
 */
using System;
using System.Collections.Generic;

namespace GaltaNia
{
    public class SaveResults
    {
        public SaveResults()
        {
            Errors = new HashSet<string>();
        }

        public bool IsAdd { get; set; }
        public bool IsSuccess { get; set; }
        public HashSet<string> Errors { get; set; }
        public Guid Id { get; set; }
    }
}
