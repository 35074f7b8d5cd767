/*
 * Drives PrimitiveNative's popup and gallery interfaces through AndroidDevice, which holds the
 * open popup or loader and answers picks, cancels and button presses. The popup test checks that
 * only the pressed button's callback runs and that the popup then closes. The gallery tests check
 * the path and scale result, the loaded texture, parsing of the scale under a German culture, and
 * how cancels and unreadable files reach the callbacks.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using DorreMex.Framework.NativeTools;
using UnityEngine;
using Xunit;
using static Photosphere.Tests.Services.ServiceScene;

namespace Photosphere.Tests.Services
{
    [Collection("Engine")]
    public class NativeToolsTests
    {
        /// <summary>
        /// Each test gets a new PrimitiveNative created after Fresh().
        /// </summary>
        private static PrimitiveNative Native()
        {
            Fresh();
            return new GameObject("Native").AddComponent<PrimitiveNative>();
        }

        [Fact]
        public void PopupsRunThePressedButtonsCallback()
        {
            IPN_Popups popups = Native().Popups;
            var pressed = new List<string>();

            popups.ShowPopup("Info", "Saved", "OK", () => pressed.Add("ok"));
            Assert.Equal(new[] { "OK" }, AndroidDevice.openPopup.buttons);
            // Buttons are pressed by their index in the order given, so index 1 of Yes/No runs
            // "no".
            AndroidDevice.PressPopupButton(0);
            popups.ShowPopup("Quit?", "Leave?", "Yes", () => pressed.Add("yes"), "No", () => pressed.Add("no"));
            AndroidDevice.PressPopupButton(1);
            popups.ShowPopup("Pick", "One", "A", () => pressed.Add("a"), "B", () => pressed.Add("b"), "C", () => pressed.Add("c"));
            Assert.Equal("Pick", AndroidDevice.openPopup.title);
            AndroidDevice.PressPopupButton(2);
            // For the rate popup, index 2 is the third button, "Later".
            popups.ShowRatePopup("app.id", "Rate", "Like it?", "Rate", () => pressed.Add("rated"), "Never", () => pressed.Add("never"), "Later", () => pressed.Add("later"));
            Assert.Equal("Like it?", AndroidDevice.openPopup.message);
            AndroidDevice.PressPopupButton(2);
            // Pressing a button closes the popup, so nothing is left open.
            Assert.Null(AndroidDevice.openPopup);
            Assert.Equal(new[] { "ok", "no", "c", "later" }, pressed);

            popups.ShowLoaderPopup("Loading", "Please wait");
            Assert.Equal("Please wait", AndroidDevice.loader.message);
            // The loader is held apart from popups, and hiding it clears it.
            popups.HideLoaderPopup();
            Assert.Null(AndroidDevice.loader);
        }

        [Fact]
        public void GalleryPickGivesThePathOrTheTexture()
        {
            IPN_CameraAndGallery gallery = Native().CameraAndGallery;
            string file = Path.Combine(Application.persistentDataPath, "pano.png");
            // An 8 by 4 PNG gives a texture whose size can be checked after it loads.
            File.WriteAllBytes(file, new Texture2D(8, 4).EncodeToPNG());
            string picked = null;
            float scale = 0f;
            Texture2D texture = null;

            // The overload is chosen by callback type: the path form gives the path and a scale,
            // and the texture form loads the image.
            gallery.AskPictureFromGallery((string path, float s, string error) => { picked = path; scale = s; });
            AndroidDevice.PickFile(file);
            gallery.AskPictureFromGallery((Texture2D t, float s, string error) => texture = t);
            AndroidDevice.PickFile(file);
            EngineLoop.RunFrames(2);

            Assert.Equal(file, picked);
            // A plain pick reports a scale of 1.
            Assert.Equal(1f, scale);
            Assert.Equal(8, texture.width);
            Assert.Equal(4, texture.height);

            CultureInfo before = CultureInfo.CurrentCulture;
            try
            {
                // The plugin writes the scale with a decimal point, whatever the device culture.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // The callback string joins path and scale with '*', so "img.jpg*0.5" splits into
                // "img.jpg" and 0.5.
                PN_CameraAndGallery.ExtractGalleryCallbackInfo("img.jpg*0.5", out picked, out scale);
                Assert.Equal(("img.jpg", 0.5f), (picked, scale));
            }
            finally { CultureInfo.CurrentCulture = before; }
        }

        [Fact]
        public void GalleryCancelAndErrorReachTheCallback()
        {
            IPN_CameraAndGallery gallery = Native().CameraAndGallery;
            var answers = new List<string>();
            // Null paths are written as "null", so each answer shows both the path and the error
            // after '|'.
            GalleryPathCallback onPath = (path, s, error) => answers.Add((path ?? "null") + "|" + error);

            gallery.AskPictureFromGallery(onPath);
            AndroidDevice.Cancel();
            gallery.AskPictureFromGallery(onPath);
            AndroidDevice.PickFile("missing.png");
            gallery.AskPictureFromGallery((Texture2D t, float s, string error) => answers.Add((t == null ? "null" : "texture") + "|" + error));
            AndroidDevice.Cancel();

            // A cancel gives a null path and an empty error.
            Assert.Equal("null|", answers[0]);
            // A missing file gives a null path and an error that starts with "File not found".
            Assert.StartsWith("null|File not found", answers[1]);
            Assert.Equal("null|", answers[2]);
            // A picked file that can't be read ends the texture request with the read error.
            GameObject.Find(AndroidDevice.callbackObjectName).SendMessage("AP_GalleryCallback", Path.Combine(Application.persistentDataPath, "gone.png") + "*1");
            // Two frames let the texture request try the read and report its failure.
            EngineLoop.RunFrames(2);
            // Only a non-empty error is required, whatever its wording.
            Assert.Matches(@"^null\|.+", answers[3]);
        }
    }
}
