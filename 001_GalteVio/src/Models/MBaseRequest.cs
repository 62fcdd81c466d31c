/*
 * Base for request models, whose constructor sets TypeLanguage from the stored "Language"
 * application property. Because it reads Application.Current.Properties, Application.Current must
 * exist before any request is constructed.
 */
using Xamarin.Forms;
using System;
using GalteVio.Enums;

namespace GalteVio.Models
{
    public class MBaseRequest
    {
        public MBaseRequest()
        {
            if (Application.Current.Properties.ContainsKey("Language"))
            {
                // The enum values are walked in order, and the first member whose name matches the
                // stored string wins. If a Language key exists but matches no name, TypeLanguage
                // stays null rather than 0.
                foreach (int item in Enum.GetValues(typeof(EnumList.LanguageEnums)))
                {
                    if (Enum.GetName(typeof(EnumList.LanguageEnums), item) == Application.Current.Properties["Language"]?.ToString())
                    {
                        this.TypeLanguage = item;
                        break;
                    }
                }
            }
            else
            {
                this.TypeLanguage = 0;
            }
        }

        public int? TypeLanguage { get; set; }
    }
}
