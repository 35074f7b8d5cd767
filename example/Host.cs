using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DorreMex.Photosphere.Example
{
    /// <summary>
    /// Plays the device's and the user's part: runs the player loop, taps, holds and types on the
    /// objects named in commands, answers the native popups and the gallery, and prints what the
    /// screen shows.
    /// </summary>
    public class Host
    {
        // Frames run after a command, so animations, loads and service answers settle.
        private const int c_SettleFrames = 30;

        public readonly PhotosphereScene Scene;

        private Host(PhotosphereScene scene)
        {
            Scene = scene;
        }

        /// <summary>
        /// Starts the app on the data folder and runs until its loading screen is gone.
        /// </summary>
        public static Host Start(string dataPath)
        {
            EngineLoop.Reset();
            Application.quitRequested = false;
            Application.persistentDataPath = dataPath;
            // The phone is held upright, facing the horizon.
            UnityEngine.Input.gyro.attitude = Quaternion.Euler(90, 0, 0);
            var host = new Host(PhotosphereScene.Build());
            EngineLoop.RunFrame();
            EngineLoop.RunUntil(() => !host.Scene.Loading.gameObject.activeSelf, 600);
            EngineLoop.RunFrames(c_SettleFrames);
            return host;
        }

        /// <summary>
        /// Runs one command line and returns what it printed: the screen after the command, or an
        /// error. Returns null for quit.
        /// </summary>
        public string Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return "";
            }
            string argument = words.Length > 1 ? words[1] : "";
            if ((words[0] == "click" || words[0] == "hold" || words[0] == "type") && AndroidDevice.openPopup != null)
            {
                return "error: a popup is open; answer it with popup N";
            }
            try
            {
                switch (words[0])
                {
                    case "click": Tap(Resolve(argument), 0); break;
                    case "hold": Hold(argument); break;
                    case "type": Type(argument); break;
                    case "key":
                        if (argument != "escape") return "error: unknown key " + argument;
                        UnityEngine.Input.PressKey(KeyCode.Escape);
                        break;
                    case "popup": AndroidDevice.PressPopupButton(ParseInt(argument)); break;
                    case "pick": AndroidDevice.PickFile(Path.GetFullPath(argument)); break;
                    case "cancel": AndroidDevice.Cancel(); break;
                    case "rotate": Rotate(); break;
                    case "drag": Drag(argument); break;
                    case "frames": EngineLoop.RunFrames(ParseInt(argument)); return Show();
                    case "show": return Show();
                    case "quit": return null;
                    default: return "error: unknown command " + words[0];
                }
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is FormatException)
            {
                return "error: " + e.Message;
            }
            EngineLoop.RunFrames(c_SettleFrames);
            return Show();
        }

        private static int ParseInt(string text)
        {
            return int.Parse(text, CultureInfo.InvariantCulture);
        }

        #region Input

        /// <summary>
        /// An active object of that name on the screen, else one whose text reads so.
        /// </summary>
        private GameObject Resolve(string name)
        {
            foreach (Transform t in Scene.Root.GetComponentsInChildren<Transform>())
            {
                if (t.name == name) return t.gameObject;
            }
            foreach (Graphic g in Scene.Root.GetComponentsInChildren<Graphic>())
            {
                Text text = g as Text;
                if (text != null && text.text == name) return g.gameObject;
            }
            foreach (InputField field in Scene.Root.GetComponentsInChildren<InputField>())
            {
                if (field.text == name) return field.gameObject;
            }
            throw new ArgumentException("nothing named " + name + " on the screen");
        }

        /// <summary>
        /// A finger on the middle of the object: down, held for the given time, up and click, sent
        /// to whatever is drawn on top there, as the event system does.
        /// </summary>
        private void Tap(GameObject target, float seconds)
        {
            var corners = new Vector3[4];
            ((RectTransform)target.transform).GetWorldCorners(corners);
            var data = new PointerEventData(EventSystem.current) { position = (corners[0] + corners[2]) * 0.5f };
            var hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(data, hits);
            if (hits.Count == 0)
            {
                throw new ArgumentException(target.name + " can't be touched");
            }
            GameObject hit = hits[0].gameObject;
            GameObject pressed = ExecuteEvents.GetEventHandler<IPointerDownHandler>(hit);
            if (pressed != null) ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerDownHandler);
            EngineLoop.RunFrames(Mathf.CeilToInt(seconds / Time.frameStep));
            if (pressed != null) ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            GameObject clicked = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
            if (clicked != null) ExecuteEvents.Execute(clicked, data, ExecuteEvents.pointerClickHandler);
        }

        private void Hold(string argument)
        {
            int split = argument.LastIndexOf(' ');
            if (split < 0) throw new ArgumentException("hold NAME SECONDS");
            float seconds = float.Parse(argument.Substring(split + 1), CultureInfo.InvariantCulture);
            Tap(Resolve(argument.Substring(0, split)), seconds);
        }

        /// <summary>
        /// Taps the field unless it is being edited, replaces its text as a keyboard would, then
        /// closes the keyboard.
        /// </summary>
        private void Type(string argument)
        {
            int split = argument.IndexOf(' ');
            string name = split < 0 ? argument : argument.Substring(0, split);
            string text = split < 0 ? "" : argument.Substring(split + 1);
            InputField field = Resolve(name).GetComponentInParent<InputField>();
            if (field == null) throw new ArgumentException(name + " is not a text field");
            if (!field.isFocused) Tap(field.gameObject, 0);
            if (!field.isFocused) throw new ArgumentException(name + " can't be edited now");
            field.TypeText(new string('\b', field.text.Length) + text);
            field.EndEdit();
        }

        /// <summary>
        /// One finger down on the middle of the screen, moved by DX, DY pixels over a few frames,
        /// then lifted, as the device reports touches to the controls.
        /// </summary>
        private static void Drag(string argument)
        {
            const int steps = 4;
            string[] words = argument.Split(' ');
            if (words.Length != 2) throw new ArgumentException("drag DX DY");
            var move = new Vector2(float.Parse(words[0], CultureInfo.InvariantCulture), float.Parse(words[1], CultureInfo.InvariantCulture));
            var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
            for (int i = 0; i <= steps + 1; i++)
            {
                TouchPhase phase = i == 0 ? TouchPhase.Began : i <= steps ? TouchPhase.Moved : TouchPhase.Ended;
                UnityEngine.Input.SetTouches(new Touch { fingerId = 0, position = start + move * Mathf.Min(i, steps) / steps, phase = phase });
                EngineLoop.RunFrame();
            }
            UnityEngine.Input.SetTouches();
        }

        /// <summary>
        /// The device turns a quarter: the screen swaps its sides and the gyroscope follows.
        /// </summary>
        private static void Rotate()
        {
            int width = Screen.width;
            Screen.width = Screen.height;
            Screen.height = width;
            UnityEngine.Input.gyro.attitude = UnityEngine.Input.gyro.attitude * Quaternion.Euler(0, 0, 90);
        }

        #endregion

        #region Output

        public string Show()
        {
            var s = new StringBuilder();
            s.AppendLine("== frame " + Time.frameCount + ", screen " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? ", status bar hidden" : ""));
            foreach (Transform child in Scene.Root.transform)
            {
                if (child.GetComponent<Canvas>() != null) Describe(child, 0, s);
            }
            if (Scene.Viewer.gameObject.activeInHierarchy)
            {
                Texture texture = Scene.Sphere.material.mainTexture;
                s.AppendLine("viewer: sphere shows " + (texture == null ? "nothing" : texture.width + "x" + texture.height + " picture")
                    + ", camera turned " + Scene.ViewerCamera.transform.eulerAngles);
            }
            AndroidPopup popup = AndroidDevice.openPopup;
            if (popup != null)
            {
                s.Append("popup: \"" + popup.title + "\" \"" + popup.message + "\"");
                for (int i = 0; i < popup.buttons.Length; i++) s.Append(" [" + i + " " + popup.buttons[i] + "]");
                s.AppendLine();
            }
            if (AndroidDevice.galleryOpen) s.AppendLine("gallery: open (pick PATH or cancel)");
            if (Heyzap.HeyzapAds.shown.Count > 0) s.AppendLine("ads shown: " + Heyzap.HeyzapAds.shown.Count);
            foreach (string url in Application.openedURLs) s.AppendLine("opened: " + url);
            if (Application.quitRequested) s.AppendLine("the app has quit");
            return s.ToString();
        }

        /// <summary>
        /// One line per active object that shows something, indented by depth.
        /// </summary>
        private static void Describe(Transform t, int depth, StringBuilder s)
        {
            if (!t.gameObject.activeInHierarchy) return;
            string line = DescribeObject(t.gameObject);
            if (line != null)
            {
                s.Append(' ', depth * 2).AppendLine(line);
                depth++;
            }
            bool button = t.GetComponent<Button>() != null;
            foreach (Transform child in t)
            {
                // A button's label is already in its line.
                if (!button || child.name != "Label") Describe(child, depth, s);
            }
        }

        private static string DescribeObject(GameObject go)
        {
            string name = go.name;
            RawImage raw = go.GetComponent<RawImage>();
            if (raw != null) return name + (raw.texture == null ? ": no render texture" : ": shows the viewer camera");
            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                Text label = go.GetComponentInChildren<Text>();
                return "[" + name + (label != null && label.text != "" ? " \"" + label.text + "\"" : "") + "]" + (button.IsInteractable() ? "" : " (disabled)");
            }
            InputField field = go.GetComponent<InputField>();
            if (field != null) return name + ": \"" + field.text + "\"" + (field.isFocused ? " (editing)" : "");
            Text text = go.GetComponent<Text>();
            if (text != null) return text.text == "" ? null : name + ": \"" + text.text + "\"";
            LoadingScreenBehaviour loading = go.GetComponent<LoadingScreenBehaviour>();
            if (loading != null) return name + ": " + Mathf.RoundToInt(loading.m_FillingBar.fillAmount * 100) + "%";
            if (go.GetComponent<PanoramaScrollListElement>() != null)
            {
                Transform selected = go.transform.Find("SelectedIndicator");
                Transform unselected = go.transform.Find("UnselectedIndicator");
                return "row" + (selected.gameObject.activeSelf ? " (selected)" : unselected.gameObject.activeSelf ? " (not selected)" : "");
            }
            Image image = go.GetComponent<Image>();
            if (image != null && image.sprite != null) return name + ": picture " + image.sprite.texture.width + "x" + image.sprite.texture.height;
            if (go.GetComponent<PanoramaScreen>() != null || go.GetComponent<CanvasGroup>() != null
                || go.name == "SelectionHeader" || go.name == "ControlPanel")
            {
                CanvasGroup group = go.GetComponent<CanvasGroup>();
                return name + (group != null && group.alpha < 1 ? " (alpha " + group.alpha.ToString("0.00", CultureInfo.InvariantCulture) + ")" : "");
            }
            return null;
        }

        #endregion
    }
}
