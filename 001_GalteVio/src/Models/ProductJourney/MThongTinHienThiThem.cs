using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace GalteVio.Models.ProductJourney {
    public class MThongTinHienThiThem {

        public string Title { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Image or page addresses for this detail; how they are turned into sources depends on
        /// Type.
        /// </summary>
        public List<string> URLPath { get; set; }
        /// <summary>
        /// type de tinh toan voi URLPath
        /// 1: WebViewSource
        /// 0: ImageSource
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// for Type 1
        /// </summary>
        public List<WebViewSource> URLPathViewSource { get; set; }
    }
}
