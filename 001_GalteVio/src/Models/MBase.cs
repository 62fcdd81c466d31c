/*
 * Common response shape that other response models extend with their own data: a code, two success
 * flags, a message and two lists of error tags.
 */
using System.Collections.Generic;

namespace GalteVio.Models
{
    public class MBase
    {
        public int code { get; set; }

        public bool success { get; set; }

        public string message { get; set; }

        public bool isSuccess { get; set; }

        public List<string> ErrorTagsUnit { get; set; }

        public List<string> ErrorTagsBox { get; set; }
    }
}
