using System;
using System.IO;
using DorreMex.Framework.Controls;
using DorreMex.Photosphere.Example;
using UnityEngine;
using Xunit;

namespace Photosphere.Tests.App
{
    /// <summary>The app as its user meets it: started by the host example on a fresh data folder,
    /// with JPEG files made for its gallery.</summary>
    internal sealed class App
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "photosphere-tests", Guid.NewGuid().ToString("N"));
        public Host Host;

        public App(RuntimePlatform platform = RuntimePlatform.Android)
        {
            Debug.printToConsole = false;
            Application.platform = platform;
            Application.openedURLs.Clear();
            Screen.width = 1080;
            Screen.height = 1920;
            // As in a new process: the controls start unlocked, with the device's controller.
            ControlManager.Instance.Initialize();
            Restart();
        }

        public PhotosphereScene Scene { get { return Host.Scene; } }

        /// <summary>Starts the app again on the same data folder, as the next launch would.</summary>
        public string Restart()
        {
            Host = Host.Start(Data);
            Assert.Empty(EngineLoop.Exceptions);
            return Host.Show();
        }

        /// <summary>Runs the commands as the user types them; returns the last screen.</summary>
        public string Do(params string[] commands)
        {
            string screen = null;
            foreach (string command in commands)
            {
                screen = Host.Execute(command);
                Assert.False(screen.StartsWith("error"), command + ": " + screen);
            }
            Assert.Empty(EngineLoop.Exceptions);
            return screen;
        }

        /// <summary>A JPEG of one colour in the gallery folder (beside the data folder).</summary>
        public string Jpeg(string name, int width = 256)
        {
            var texture = new Texture2D(width, width / 2);
            var pixels = new Color[width * width / 2];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color(name.Length / 10f, 0.5f, 0.2f);
            texture.SetPixels(pixels);
            string path = Path.Combine(Data + "-gallery", name + ".jpg");
            Directory.CreateDirectory(Data + "-gallery");
            File.WriteAllBytes(path, texture.EncodeToJPG());
            return path;
        }

        /// <summary>Adds pictures from the gallery with whichever add button shows.</summary>
        public string Add(params string[] names)
        {
            string screen = null;
            foreach (string name in names)
            {
                screen = Do("click " + (Scene.Root.transform.Find("Canvas/Library/AddButton").gameObject.activeSelf ? "AddButton" : "AddButtonNoPanorama"), "pick " + Jpeg(name));
            }
            return screen;
        }

        public string[] Files()
        {
            return Directory.GetFiles(Data, "*.jpg");
        }

        /// <summary>A live object of the scene by path from the root, e.g. "Canvas/Library/AddButton".</summary>
        public GameObject Find(string path)
        {
            return Scene.Root.transform.Find(path).gameObject;
        }
    }
}
