/*
 * MBase response whose Data lists MApiUrlDomain entries, each a Url string paired with an integer
 * Type.
 */
using System;
using System.Collections.Generic;

namespace GalteVio.Models.Config
{
    public class MApiUrlDomain_RS : MBase
    {
        public List<MApiUrlDomain> Data { get; set; }
    }

    public class MApiUrlDomain
    {
        public string Url { get; set; }
        public int Type { get; set; }
    }
}
