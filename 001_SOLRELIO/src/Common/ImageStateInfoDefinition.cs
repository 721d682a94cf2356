/*
 * Control definition for an image with a description, margin, font weight and hyperlink flag read
 * from configuration attributes. Margin defaults to "5,0,3,0", font weight to "Bold", and the
 * hyperlink flag to false.
 */
using System;
using SOLRELIO.Configuration;
using SOLRELIO.Util;
namespace SOLRELIO.Common
{
    [Serializable()]
    public class ImageStateInfoDefinition : ControlDefinition
    {

        [ConfigXMLField("imageSource")]
        public string ImageSource { get; set; }

        [ConfigXMLField("description")]
        public string Description { get; set; }

        [ConfigXMLField("margin")]
        public string Margin { 
            get 
            {
                // The default is applied when the value is read, so a margin set to whitespace
                // reads back as "5,0,3,0", while any other value is returned unchanged.
                if (string.IsNullOrWhiteSpace(_Margin))
                {
                    return "5,0,3,0";
                }
                return _Margin;
            } 
            set
            {
                _Margin = value;
            } 
        }

        [ConfigXMLField("fontWeight")]
        public string dFontWeight 
        {
            get
            {
                return _FontWeight;
            }
            set
            {
                _FontWeight = value;
            }
        }

        [ConfigXMLField("isHyperlink")]
        public bool IsHyperlink 
        {
            get 
            {
                return _IsHyperlink;
            }
            set
            {
                _IsHyperlink = value;
            }
        }

        bool _IsHyperlink = false;
        string _Margin = string.Empty;
        string _FontWeight = "Bold";
    }
}
