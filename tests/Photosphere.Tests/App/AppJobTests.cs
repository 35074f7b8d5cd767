/*
 * Drives the whole app through App, one user job per test. Each test starts a fresh App on a new
 * data folder, feeds it text commands through Do or Add, and checks the screen text that Host
 * returns. It also checks what was kept: the PictureDatabase entries, the JPEG files in the data
 * folder, and static engine state such as HeyzapAds.shown or Application.openedURLs. Titles, Rows
 * and Lines pick lines out of that screen text, Names reads the database, and Size measures a JPEG
 * on disk. Restart is used to show that a change survives the next launch, and the Engine
 * collection keeps these tests from running alongside others on the shared static engine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorreMex.Framework.GUITools;
using DorreMex.Photosphere;
using Heyzap;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Photosphere.Tests.App
{
    /// <summary>One test a job: the app started by the host example, driven by the
    /// user's commands, checked by what it shows and what it keeps.</summary>
    [Collection("Engine")]
    public class AppJobTests
    {
        /// <summary>
        /// Picks the titles in screen order from lines such as Title: "alpha". Substring(8, Length
        /// - 9) skips the seven characters of "Title: " plus the opening quote and drops the
        /// closing quote, so that 14-character line gives the 5 characters alpha.
        /// </summary>
        internal static string[] Titles(string screen)
        {
            return Lines(screen).Where(l => l.StartsWith("Title: ")).Select(l => l.Substring(8, l.Length - 9)).ToArray();
        }

        /// <summary>
        /// Each library row is one line beginning with "row". While selection mode is on, it is
        /// followed by "(selected)" or "(not selected)".
        /// </summary>
        internal static string[] Rows(string screen)
        {
            return Lines(screen).Where(l => l.StartsWith("row")).ToArray();
        }

        /// <summary>
        /// Trimming after the split removes the indentation and any trailing carriage return, so
        /// callers can compare whole lines with ==.
        /// </summary>
        internal static IEnumerable<string> Lines(string screen)
        {
            return screen.Split('\n').Select(l => l.Trim());
        }

        /// <summary>
        /// Gives the names of the pictures in the PictureDatabase singleton, in the order
        /// GetPictures returns them, for comparison with the titles on screen.
        /// </summary>
        internal static string[] Names()
        {
            return PictureDatabase.Instance.GetPictures().Select(p => p.GetName()).ToArray();
        }

        /// <summary>
        /// LoadImage resizes the 2x2 texture to the decoded picture, so the width and height read
        /// afterwards are those of the JPEG on disk, such as 256x128.
        /// </summary>
        private static string Size(string jpeg)
        {
            var texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(jpeg));
            return texture.width + "x" + texture.height;
        }

        /// <summary>
        /// The first launch shows a full loading bar that is then hidden, and an empty list with
        /// only the first-panorama button. After two pictures are added, the next launch rebuilds
        /// the list from the saved library in the order added and shows the plain + button instead.
        /// </summary>
        [Fact]
        public void StartShowsTheLoadingScreenThenTheSavedLibraryWithTheRightAddButton()
        {
            var app = new App();
            string screen = app.Host.Show();
            Assert.Equal(1f, app.Scene.Loading.m_FillingBar.fillAmount);
            Assert.False(app.Scene.Loading.gameObject.activeSelf);
            Assert.Empty(Rows(screen));
            Assert.Contains("[AddButtonNoPanorama \"Add your first panorama\"]", screen);
            Assert.DoesNotContain("[AddButton ", screen);

            app.Add("alpha", "beta");
            screen = app.Restart();
            Assert.Equal(new[] { "alpha", "beta" }, Titles(screen));
            // Each picture gives one thumbnail line, so two pictures count two.
            Assert.Equal(2, Lines(screen).Count(l => l == "Thumbnail: picture 512x256"));
            Assert.Contains("[AddButton \"+\"]", screen);
            Assert.DoesNotContain("AddButtonNoPanorama", screen);
        }

        [Fact]
        public void AddFromTheGalleryWritesImageAndThumbnailSavesAndAddsARow()
        {
            var app = new App();
            // The empty library offers only AddButtonNoPanorama; clicking it opens the gallery
            // picker, which the pick command then answers.
            string screen = app.Do("click AddButtonNoPanorama");
            Assert.Contains("gallery: open", screen);

            screen = app.Do("pick " + app.Jpeg("alpha"));
            Assert.Equal(new[] { "alpha" }, Titles(screen));
            Assert.Contains("Thumbnail: picture 512x256", screen);
            Assert.Contains("[AddButton \"+\"]", screen);
            Assert.Equal(new[] { "alpha" }, Names());
            // The image's path is the thumbnail's with "_thumb" removed. The data folder must hold
            // exactly these two JPEGs, and both sides are sorted so the order on disk does not
            // matter.
            string thumbnail = PictureDatabase.Instance.GetPictures()[0].GetThumbnailPath();
            string image = thumbnail.Replace("_thumb", "");
            Assert.Equal(new[] { image, thumbnail }.OrderBy(f => f), app.Files().OrderBy(f => f));
            // Jpeg writes pictures 256 wide and half as high, so the kept image stays 256x128
            // while its thumbnail is made at 512x256, larger than its source.
            Assert.Equal("512x256", Size(thumbnail));
            Assert.Equal("256x128", Size(image));
            Assert.True(File.Exists(Path.Combine(app.Data, "PictureDatabase.dat")));
        }

        [Fact]
        public void TappingARowOpensItsPictureInTheViewer()
        {
            var app = new App();
            app.Add("alpha");
            // beta is made 128 wide, so the viewer's 128x64 line shows it loaded the tapped row's
            // picture and not alpha's 256x128 one.
            app.Do("click AddButton", "pick " + app.Jpeg("beta", 128));

            string screen = app.Do("click beta");
            // Opening a picture hides the library and fills the name field with the picture's
            // title.
            Assert.False(app.Scene.Library.gameObject.activeSelf);
            Assert.Contains("Viewer: shows the viewer camera", screen);
            Assert.Contains("viewer: sphere shows 128x64 picture", screen);
            Assert.Contains("NameField: \"beta\"", screen);
        }

        [Fact]
        public void DragAndGyroscopeTurnTheCameraAndTheWidgetCyclesTheMethods()
        {
            var app = new App();
            app.Add("alpha");
            app.Do("click alpha");
            Transform camera = app.Scene.ViewerCamera.transform;

            // Half the screen's width to the right turns the view 90 degrees left; the pitch stops at its clamp.
            Assert.Contains("camera turned (0.0, 270.0, 0.0)", app.Do("drag 540 0"));
            // Dragging 540 back to the left undoes the 90 degrees (270 + 90 = 360, shown as 0).
            // The 2000 pixels of vertical drag would turn far past the vertical, so the pitch
            // stops at 89.
            Assert.Contains("camera turned (89.0, 0.0, 0.0)", app.Do("drag -540 2000"));

            // The widget switches from touch to the gyroscope, and its label names the method now
            // in use.
            Assert.Contains("ControlText: \"Controls: Gyroscope\"", app.Do("click ControlWidget"));
            // The device held upright looks at the horizon.
            Input.gyro.attitude = Quaternion.Euler(90, 0, 0);
            // RunFrame runs one frame outside Do, so the controller reads the new attitude.
            EngineLoop.RunFrame();
            // The direction is compared within 0.01 because the attitude goes through float
            // rotations; the message prints the vector if the check fails.
            Assert.True(Vector3.Distance(Vector3.forward, camera.forward) < 0.01f, camera.forward.ToString());

            // Back under touch, a frame with the attitude changed to identity leaves the camera
            // still looking forward.
            Assert.Contains("ControlText: \"Controls: Touch\"", app.Do("click ControlWidget"));
            Input.gyro.attitude = Quaternion.identity;
            EngineLoop.RunFrame();
            Assert.True(Vector3.Distance(Vector3.forward, camera.forward) < 0.01f, camera.forward.ToString());
            // Frames run by RunFrame bypass Do's exception check, so it is repeated here.
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void LongPressSelectsTapsAddAndRemoveAndCancelReturnsToTheList()
        {
            var app = new App();
            app.Add("alpha", "beta", "gamma");

            // A 1.2 second hold is a long press: it enters selection mode with alpha selected,
            // marks every row and hides the add button.
            string screen = app.Do("hold alpha 1.2");
            Assert.Equal(new[] { "row (selected)", "row (not selected)", "row (not selected)" }, Rows(screen));
            Assert.Contains("SelectionCount: \"1 element\"", screen);
            Assert.DoesNotContain("[AddButton", screen);

            // In selection mode a tap toggles the row instead of opening it. The count reads
            // "element" for one and "elements" for more.
            screen = app.Do("click beta");
            Assert.Equal(new[] { "row (selected)", "row (selected)", "row (not selected)" }, Rows(screen));
            Assert.Contains("SelectionCount: \"2 elements\"", screen);

            screen = app.Do("click alpha");
            Assert.Equal(new[] { "row (not selected)", "row (selected)", "row (not selected)" }, Rows(screen));
            Assert.Contains("SelectionCount: \"1 element\"", screen);

            // Cancelling clears every mark, removes the selection header and brings back the add
            // button, with the library still shown.
            screen = app.Do("click CancelSelectionButton");
            Assert.Equal(new[] { "row", "row", "row" }, Rows(screen));
            Assert.DoesNotContain("SelectionHeader", screen);
            Assert.Contains("[AddButton \"+\"]", screen);
            Assert.True(app.Scene.Library.gameObject.activeSelf);
        }

        [Fact]
        public void DeletingTheSelectionAsksFirstThenRemovesRowsFilesAndEntries()
        {
            var app = new App();
            app.Add("alpha", "beta", "gamma");

            string screen = app.Do("hold alpha 1.2", "click DeleteSelectedButton");
            Assert.Contains("popup: \"Delete panorama?\" \"This will remove 1 element from your library. Are you sure you want to proceed?\" [0 Yes] [1 No]", screen);
            // Delete first asks, naming the selection's size; popup 1 is No, which keeps all three
            // rows and the six files, two per picture (image and thumbnail).
            screen = app.Do("popup 1");
            Assert.Equal(new[] { "alpha", "beta", "gamma" }, Titles(screen));
            Assert.Equal(6, app.Files().Length);

            // The selection survives the refused deletion, so tapping gamma makes two. Popup 0 is
            // Yes: it removes both rows, their four files and their entries, and ends selection
            // mode. The restart shows the removal was saved.
            screen = app.Do("click gamma", "click DeleteSelectedButton");
            Assert.Contains("\"This will remove 2 elements from your library. Are you sure you want to proceed?\"", screen);
            screen = app.Do("popup 0");
            Assert.Equal(new[] { "beta" }, Titles(screen));
            Assert.Contains("DeleteConfirmationText: \"2 elements have been deleted from your library\"", screen);
            Assert.DoesNotContain("SelectionHeader", screen);
            Assert.Contains("[AddButton \"+\"]", screen);
            Assert.Equal(new[] { "beta" }, Names());
            Assert.Equal(2, app.Files().Length);
            Assert.Equal(new[] { "beta" }, Titles(app.Restart()));
        }

        [Fact]
        public void RowOptionsDeleteOneAndRenameIsSaved()
        {
            var app = new App();
            app.Add("alpha", "beta");

            // RowOptionsButton opens the options of the first row found, here alpha's, and
            // CloseOptionsButton hides them again.
            Assert.Contains("PanoramaOptions", app.Do("click RowOptionsButton"));
            Assert.DoesNotContain("PanoramaOptions", app.Do("click CloseOptionsButton"));

            // Deleting from a row's options asks about a single panorama; after Yes, only beta and
            // its two files remain.
            string screen = app.Do("click RowOptionsButton", "click DeleteButton");
            Assert.Contains("popup: \"Delete panorama?\" \"This will remove this panorama from your library. Are you sure you want to proceed?\"", screen);
            screen = app.Do("popup 0");
            Assert.Equal(new[] { "beta" }, Titles(screen));
            Assert.Contains("DeleteConfirmationText: \"1 element has been deleted from your library\"", screen);
            Assert.Equal(2, app.Files().Length);

            // The library takes no taps while the confirmation's timeline plays.
            screen = app.Do("frames 40", "click RowOptionsButton", "click RenameButton", "type Title gamma");
            // Renaming through the row options changes the title at once, and the restart shows
            // the new name was saved.
            Assert.Equal(new[] { "gamma" }, Titles(screen));
            Assert.Equal(new[] { "gamma" }, Titles(app.Restart()));
        }

        [Fact]
        public void TheSearchFieldShowsOnlyMatchingRowsAndClearEmptiesIt()
        {
            var app = new App();
            app.Add("alpha", "beta", "alphabet");

            // The filter matches anywhere in the name, so "bet" keeps beta and alphabet in library
            // order and drops alpha. The clear button shows only while the field has text.
            string screen = app.Do("type SearchField bet");
            Assert.Equal(new[] { "beta", "alphabet" }, Titles(screen));
            Assert.Contains("[SearchClearButton \"Clear\"]", screen);

            screen = app.Do("click SearchClearButton");
            Assert.Equal(new[] { "alpha", "beta", "alphabet" }, Titles(screen));
            Assert.Contains("SearchField: \"\"", screen);
            Assert.DoesNotContain("SearchClearButton", screen);
        }

        [Fact]
        public void ViewerControlsOptionsRenameVRRotationBackAndDelete()
        {
            var app = new App();
            app.Add("alpha", "beta");
            // Tapping the viewer hides its controls and the status bar; escape brings them back
            // rather than leaving the viewer.
            string screen = app.Do("click beta", "click Viewer");
            Assert.DoesNotContain("ControlPanel", screen);
            Assert.Contains("status bar hidden", screen);
            screen = app.Do("key escape");
            Assert.Contains("[BackButton \"Back\"]", screen);
            Assert.DoesNotContain("status bar hidden", screen);

            Assert.Contains("[ViewerRenameButton \"Rename\"]", app.Do("click OptionsButton"));
            // Renaming from the viewer's options closes the options and shows the new name in the
            // name field.
            screen = app.Do("click ViewerRenameButton", "type NameField delta");
            Assert.Contains("NameField: \"delta\"", screen);
            Assert.DoesNotContain("ViewerOptions", screen);

            // VR mode stops rendering the viewer to its render texture and replaces Back with
            // Leave VR. Escape leaves VR and restores the normal viewer with its status bar.
            screen = app.Do("click VRButton");
            Assert.Contains("Viewer: no render texture", screen);
            Assert.Contains("[VRBackButton \"Leave VR\"]", screen);
            Assert.DoesNotContain("[BackButton", screen);
            Assert.Contains("status bar hidden", screen);
            screen = app.Do("key escape");
            Assert.Contains("Viewer: shows the viewer camera", screen);
            Assert.Contains("[BackButton \"Back\"]", screen);
            Assert.DoesNotContain("VRBackButton", screen);
            Assert.DoesNotContain("status bar hidden", screen);

            // Turned to landscape, the controls keep their place on the new screen.
            Assert.Contains("screen 1920x1080", app.Do("rotate"));
            // rotate swaps the 1080x1920 screen to 1920x1080. The panel's position after the swap
            // must equal the one its UIPositionStorer holds.
            Transform panel = app.Find("Canvas/Viewer/ControlPanel").transform;
            Assert.Equal(panel.position, panel.GetComponent<UIPositionStorer>().StoredPosition);

            // Back returns to the library with the renamed title in its place, hides the viewer
            // and clears the sphere's texture.
            screen = app.Do("click BackButton");
            Assert.Equal(new[] { "alpha", "delta" }, Titles(screen));
            Assert.DoesNotContain("viewer:", screen);
            Assert.Null(app.Scene.Sphere.material.mainTexture);

            // Deleting from the viewer's options needs no popup answer: it goes straight back to
            // the library, leaving only alpha's entry and its two files.
            screen = app.Do("click delta", "click OptionsButton", "click ViewerDeleteButton");
            Assert.True(app.Scene.Library.gameObject.activeSelf);
            Assert.Equal(new[] { "alpha" }, Titles(screen));
            Assert.Equal(new[] { "alpha" }, Names());
            Assert.Equal(2, app.Files().Length);
        }

        [Fact]
        public void AnInterstitialEachTimeTheLibraryShowsUntilAdsAreRemoved()
        {
            var app = new App();
            app.Add("alpha");
            // HeyzapAds.shown is static and grows across tests, so its count is taken as a
            // baseline.
            int shown = HeyzapAds.shown.Count;
            app.Do("click alpha", "click BackButton");
            Assert.Equal(shown + 1, HeyzapAds.shown.Count);
            // Leaving by escape shows an interstitial just as the Back button does.
            app.Do("click alpha", "key escape");
            Assert.Equal(shown + 2, HeyzapAds.shown.Count);

            UnityPurchasing.paymentsAccepted = true;
            // With payments accepted, popup 0 dismisses the purchase popup; after that, returning
            // to the library shows no more interstitials.
            app.Do("click RemoveAdsButton", "popup 0", "click alpha", "click BackButton");
            Assert.Equal(shown + 2, HeyzapAds.shown.Count);
        }

        [Fact]
        public void RemoveAdsIsRefusedUnpaidWithAPopupPerReasonThenBoughtAndKept()
        {
            var app = new App();
            GameObject banner = app.Find("Canvas/Library/AdBanner");
            string screen = app.Do("click RemoveAdsButton");
            // With payments not accepted, the first attempt fails with the refused-payment
            // message.
            Assert.Contains("popup: \"Purchase failed\" \"Your payment method was refused.\" [0 OK]", screen);

            var messages = new HashSet<string>();
            // Each failure reason is set in turn, and popup 0 closes the previous popup before
            // retrying. Single requires exactly one failure popup line, and the set must end with
            // one distinct message per reason.
            foreach (PurchaseFailureReason reason in Enum.GetValues(typeof(PurchaseFailureReason)))
            {
                UnityPurchasing.refusalReason = reason;
                messages.Add(Lines(app.Do("popup 0", "click RemoveAdsButton")).Single(l => l.StartsWith("popup: \"Purchase failed\"")));
            }
            Assert.Equal(Enum.GetValues(typeof(PurchaseFailureReason)).Length, messages.Count);
            Assert.True(banner.activeSelf);

            UnityPurchasing.paymentsAccepted = true;
            screen = app.Do("popup 0", "click RemoveAdsButton");
            Assert.Contains("popup: \"Purchase success\"", screen);
            // A successful purchase hides the ad banner, and after the restart it stays hidden.
            Assert.False(banner.activeSelf);
            app.Restart();
            Assert.False(app.Find("Canvas/Library/AdBanner").activeSelf);
        }

        [Fact]
        public void RestoreOnAnIPhoneFindsNothingUnpaidThenRestoresRemoveAds()
        {
            var app = new App(RuntimePlatform.IPhonePlayer);
            // Started as an iPhone, the app reports no linked purchases while nothing is owned.
            // Once "removeads" is owned, the restore succeeds and hides the banner.
            string screen = app.Do("click RestoreButton");
            Assert.Contains("popup: \"Restore purchases failed\" \"We could not find purchases linked to this account.\"", screen);

            UnityPurchasing.ownedProducts.Add("removeads");
            screen = app.Do("popup 0", "click RestoreButton");
            Assert.Contains("popup: \"Restore purchases success\"", screen);
            Assert.False(app.Find("Canvas/Library/AdBanner").activeSelf);
        }

        [Fact]
        public void RateOpenALinkAndTheQuitPopup()
        {
            var app = new App();
            // Each button opens one URL, recorded in order in Application.openedURLs, which App
            // clears on start.
            app.Do("click RateButton", "click WebsiteButton");
            Assert.StartsWith("market://details?id=", Application.openedURLs[0]);
            Assert.Equal("https://example.com/photosphere", Application.openedURLs[1]);

            Assert.Contains("popup: \"Quit Photosphere?\" \"Do you want to leave the application?\" [0 Yes] [1 No]", app.Do("click QuitButton"));
            // Popup 1 (No) keeps the app running; escape in the library then offers the quit
            // again, and popup 0 (Yes) requests it.
            app.Do("popup 1");
            Assert.False(Application.quitRequested);
            Assert.Contains("the app has quit", app.Do("key escape", "popup 0"));
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void TheLibraryIsLoadedAgainOnTheNextStart()
        {
            var app = new App();
            app.Add("alpha");
            app.Do("click AddButton", "pick " + app.Jpeg("beta", 128));

            string screen = app.Restart();
            Assert.Equal(new[] { "alpha", "beta" }, Titles(screen));
            Assert.Equal(2, Lines(screen).Count(l => l == "Thumbnail: picture 512x256"));
            // Both pictures are reloaded at a scaling factor of 1, whether 256 or 128 wide, and
            // the reloaded beta still opens at its own 128x64 size.
            Assert.All(PictureDatabase.Instance.GetPictures(), p => Assert.Equal(1f, p.GetScalingFactor()));
            screen = app.Do("click beta");
            Assert.Contains("viewer: sphere shows 128x64 picture", screen);
            Assert.Contains("NameField: \"beta\"", screen);
        }
    }
}
