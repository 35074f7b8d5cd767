using DorreMex.Framework.GUITools;
using UnityEngine;
using Xunit;
using static Photosphere.Tests.GUI.Kit;

namespace Photosphere.Tests.GUI
{
    [Collection("Engine")]
    public class NavigationTests
    {
        UIFlowController m_Flow;

        UIFlowScreen Screen(string name, bool visible = false)
        {
            var go = UI(name, m_Flow.gameObject, false);
            UI("Root", go);
            var s = go.AddComponent<UIFlowScreen>();
            s.m_InitiallyVisible = visible;
            go.SetActive(true);
            return s;
        }

        T Nav<T>(GameObject parent, UIFlowScreen show, bool back = false) where T : UIFlowNavigationButton
        {
            var go = UI("To" + (show == null ? "Back" : show.name), parent, false);
            var b = go.AddComponent<T>();
            b.m_ScreenToShow = show;
            b.m_IsBackButton = back;
            go.SetActive(true);
            return b;
        }

        void Setup()
        {
            Start();
            m_Flow = UI("Canvas").AddComponent<UIFlowController>();
        }

        static bool Shown(UIFlowScreen s) { return s.transform.Find("Root").gameObject.activeSelf; }

        void Go(UIFlowNavigationButton b)
        {
            b.Click();
            EngineLoop.RunUntil(() => m_Flow.GetComponent<CanvasGroup>().interactable, 30);
        }

        [Fact]
        public void GoToAScreenBlockingInputWhileItSlidesAndTabsFollow()
        {
            Setup();
            var main = Screen("Main", true);
            var shop = Screen("Shop");
            var bar = UI("Tabs", m_Flow.gameObject);
            var tabMain = Nav<UIFlowToggleNavigationButton>(bar, main);
            var tabShop = Nav<UIFlowToggleNavigationButton>(bar, shop);
            tabShop.m_ScreenToShowTransition = UIFlowScreen.Transition.ShowFromRight;
            tabShop.m_ScreenToHideTransition = UIFlowScreen.Transition.HideToLeft;
            EngineLoop.RunFrame();
            Assert.True(Shown(main) && !Shown(shop) && tabMain.m_IsOn && !tabShop.m_IsOn);
            Assert.False(tabMain.interactable);

            tabShop.Click();
            EngineLoop.RunFrames(3);
            var group = m_Flow.GetComponent<CanvasGroup>();
            Assert.False(group.interactable);
            Assert.InRange(shop.transform.Find("Root").gameObject.Rect().anchoredPosition.x, 1f, 1079f);
            tabMain.Click();
            EngineLoop.RunFrames(10);
            Assert.True(group.interactable);
            Assert.Same(shop, m_Flow.GetCurrentScreen());
            Assert.True(Shown(shop) && !Shown(main) && tabShop.m_IsOn && !tabMain.m_IsOn);
            Assert.Equal(0f, shop.transform.Find("Root").gameObject.Rect().anchoredPosition.x);
            Assert.Equal(m_Flow.transform.childCount - 1, shop.transform.GetSiblingIndex());
            NoExceptions();
        }

        [Fact]
        public void BackTwiceFromMainABEndsOnMainAndBackSkipsChangesOutsideHistory()
        {
            Setup();
            var main = Screen("Main", true);
            var a = Screen("A");
            var b = Screen("B");
            var c = Screen("C");
            var bar = UI("Bar", m_Flow.gameObject);
            var toA = Nav<UIFlowNavigationButton>(bar, a);
            var toB = Nav<UIFlowNavigationButton>(bar, b);
            var toC = Nav<UIFlowNavigationButton>(bar, c);
            toC.m_InsertInHistory = false;
            var back = Nav<UIFlowNavigationButton>(bar, null, true);
            EngineLoop.RunFrame();
            Go(toA);
            Go(toB);
            Go(back);
            Assert.Same(a, m_Flow.GetCurrentScreen());
            Go(back);
            Assert.Same(main, m_Flow.GetCurrentScreen());
            Assert.True(Shown(main) && !Shown(a) && !Shown(b));

            Go(toA);
            Go(toC);
            Go(back);
            Assert.Same(a, m_Flow.GetCurrentScreen());
            Go(toB);
            Go(back);
            Assert.Same(a, m_Flow.GetCurrentScreen());
            Go(back);
            Assert.Same(main, m_Flow.GetCurrentScreen());
            NoExceptions();

            // Nothing is left to go back to.
            Assert.IsType<System.InvalidOperationException>(Assert.ThrowsAny<System.Exception>(() => back.Click()).GetBaseException());
        }
    }
}
