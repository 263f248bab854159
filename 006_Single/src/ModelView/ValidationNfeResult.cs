/*
 * Validation outcome made of a flag and a list of error texts, which stays null until assigned.
 */
using System.Collections.Generic;

namespace Single.ModelView
{
    public class ValidationNfeResult
    {
        public bool IsValid { get; set; }
        public List<string> Errors { get; set; }
    }
}
