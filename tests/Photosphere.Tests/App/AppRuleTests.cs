/*
 * Checks the edge rules behind the app's jobs, using the same App driver and the screen helpers
 * imported from AppJobTests. They cover how press length and the last deselection switch between
 * opening and selecting, and how deleting one row leaves the rest of a selection. They also cover
 * how the search filter matches and when it is cleared, that a cancelled or failed gallery pick
 * saves nothing, and that leaving the viewer puts the controls back to touch.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Photosphere.Tests.App.AppJobTests;

namespace Photosphere.Tests.App
{
    /// <summary>The rules and error paths the app's jobs rest on: selection modes, the filter, the
    /// gallery's cancel and error, the gyroscope left on.</summary>
    [Collection("Engine")]
    public class AppRuleTests
    {
        [Fact]
        public void ShortPressOpensLongPressSelectsAndTappingOffTheLastSelectionEndsIt()
        {
            var app = new App();
            app.Add("alpha", "beta");
            // A 0.5 second hold is still a short press and opens the picture, unlike the 1.2
            // second hold that starts selecting.
            Assert.Contains("NameField: \"alpha\"", app.Do("hold alpha 0.5"));
            app.Do("click BackButton");

            // Selecting alpha, adding beta and removing alpha leaves one. Removing beta, the last,
            // ends selection mode, after which a tap opens a picture again.
            string screen = app.Do("hold alpha 1.2", "click beta", "click alpha");
            Assert.Contains("SelectionCount: \"1 element\"", screen);
            screen = app.Do("click beta");
            Assert.Equal(new[] { "row", "row" }, Rows(screen));
            Assert.DoesNotContain("SelectionHeader", screen);
            Assert.Contains("[AddButton \"+\"]", screen);
            Assert.Contains("NameField: \"beta\"", app.Do("click beta"));
        }

        [Fact]
        public void DeletingASelectedRowFromItsOptionsKeepsTheOtherSelected()
        {
            var app = new App();
            app.Add("alpha", "beta", "gamma");
            // alpha and beta are selected, and the options opened are alpha's, the first row's.
            // Deleting alpha keeps beta selected, with a count of one.
            app.Do("hold alpha 1.2", "click beta", "click RowOptionsButton", "click DeleteButton");

            string screen = app.Do("popup 0");
            Assert.Equal(new[] { "beta", "gamma" }, Titles(screen));
            Assert.Equal(new[] { "row (selected)", "row (not selected)" }, Rows(screen));
            Assert.Contains("SelectionCount: \"1 element\"", screen);
            Assert.Equal(new[] { "beta", "gamma" }, Names());
        }

        [Fact]
        public void FilterIsCaseSensitiveMatchesNewNamesAndIsClearedOnLeavingTheLibrary()
        {
            var app = new App();
            app.Add("alpha", "Beta");
            // "B" matches Beta but "b" matches nothing, so the filter is case-sensitive. Typing
            // empty text shows every row again and hides the clear button.
            Assert.Equal(new[] { "Beta" }, Titles(app.Do("type SearchField B")));
            Assert.Empty(Titles(app.Do("type SearchField b")));
            string screen = app.Do("type SearchField");
            Assert.Equal(new[] { "alpha", "Beta" }, Titles(screen));
            Assert.DoesNotContain("SearchClearButton", screen);

            // alpha renamed to zeta is matched by the filter at once. Opening it and going back
            // clears the filter, with zeta kept in alpha's place.
            app.Do("click RowOptionsButton", "click RenameButton", "type Title zeta");
            Assert.Equal(new[] { "zeta" }, Titles(app.Do("type SearchField z")));

            screen = app.Do("click zeta", "click BackButton");
            Assert.Equal(new[] { "zeta", "Beta" }, Titles(screen));
            Assert.Contains("SearchField: \"\"", screen);
        }

        [Fact]
        public void ACancelledPickAndAGalleryErrorChangeNothing()
        {
            var app = new App();
            // Cancelling closes the gallery with no popup and no loading screen.
            string screen = app.Do("click AddButtonNoPanorama", "cancel");
            Assert.DoesNotContain("gallery:", screen);
            Assert.DoesNotContain("popup:", screen);
            Assert.False(app.Scene.Loading.gameObject.activeSelf);

            // A path to a missing file gives an import error, after which nothing has been
            // written: no rows, no JPEGs, no database file and no entries.
            screen = app.Do("click AddButtonNoPanorama", "pick " + Path.Combine(app.Data, "missing.jpg"));
            Assert.Contains("popup: \"Import failed\" \"The picture could not be imported: File not found:", screen);
            screen = app.Do("popup 0");
            Assert.Empty(Rows(screen));
            Assert.Contains("[AddButtonNoPanorama", screen);
            Assert.Empty(app.Files());
            Assert.False(File.Exists(Path.Combine(app.Data, "PictureDatabase.dat")));
            Assert.Empty(Names());
        }

        [Fact]
        public void LeavingTheViewerTurnsTheGyroscopeOff()
        {
            var app = new App();
            app.Add("alpha");
            // The gyroscope is chosen and the viewer left. On reopening, the controls are touch
            // again, and two frames with a new attitude leave the camera's rotation unchanged.
            app.Do("click alpha", "click ControlWidget", "click BackButton");

            Assert.Contains("ControlText: \"Controls: Touch\"", app.Do("click alpha"));
            Transform camera = app.Scene.ViewerCamera.transform;
            Quaternion before = camera.rotation;
            Input.gyro.attitude = Quaternion.Euler(90, 0, 0);
            app.Do("frames 2");
            Assert.Equal(before, camera.rotation);
        }
    }
}
