/*
 * Sets the colour of this GameObject's Image from an eight-digit hex string read as red, green,
 * blue and alpha pairs, with no leading #.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;


namespace DorreMex.Framework.GUITools
{
    public class SpriteColorChanger : MonoBehaviour
    {
        public void ChangeColor( string hexColor )
        {
            // Each pair is parsed on its own, so "FF800080" gives r 255, g 128, b 0 and a 128;
            // fewer than eight characters throws.
            byte r               = byte.Parse( hexColor.Substring( 0, 2 ), NumberStyles.HexNumber );
            byte g               = byte.Parse( hexColor.Substring( 2, 2 ), NumberStyles.HexNumber );
            byte b               = byte.Parse( hexColor.Substring( 4, 2 ), NumberStyles.HexNumber );
            byte a               = byte.Parse( hexColor.Substring( 6, 2 ), NumberStyles.HexNumber );
            GetComponent<Image>().color = new Color32( r, g, b, a );
        }
    }
}
