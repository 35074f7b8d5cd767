using System;
using System.Collections.Generic;
using System.Globalization;
using DorreMex.Framework.GUITools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Photosphere.Tests.GUI.Kit;
using M = DorreMex.Framework.GUITools.InputFieldFormValidator.ValidationValueComputationMethod;
using V = DorreMex.Framework.GUITools.InputFieldFormValidator.ValidationType;

namespace Photosphere.Tests.GUI
{
    [Collection("Engine")]
    public class FormTests
    {
        static T Validator<T>(GameObject form, string name, string message, Action<T> setup = null) where T : FormValidator
        {
            var go = UI(name, form, false);
            var v = go.AddComponent<T>();
            v.m_ErrorMessage = message;
            setup?.Invoke(v);
            go.SetActive(true);
            return v;
        }

        static FormCheckValidation Submit(GameObject form, Action onValid, List<string> errors)
        {
            var go = UI("Submit", form, false);
            var check = go.AddComponent<FormCheckValidation>();
            check.m_FormRoot = form.transform;
            check.m_NOKEvent.AddListener(errors.Add);
            go.GetComponent<Button>().onClick.AddListener(() => onValid());
            go.SetActive(true);
            EngineLoop.RunFrame();
            return check;
        }

        [Fact]
        public void SubmitRunsOnlyForAValidFormElseReportsEveryMessage()
        {
            Start();
            var ok = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            var nok = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            var form = UI("Form");
            var mail = Validator<InputFieldFormValidator>(form, "Mail", "Bad mail", v =>
            {
                v.m_ValidationType = V.Email;
                v.m_ValidationCallback = FormValidator.ValidationCallback.Checkmark;
                v.m_ValidationGraphic = UI("Mark", v.gameObject).AddComponent<Image>();
                v.m_ValidationOKSprite = ok;
                v.m_ValidationNOKSprite = nok;
            });
            var tos = Validator<ToggleFormValidator>(form, "Terms", "Accept the terms");
            var country = Validator<DropdownFormValidator>(form, "Country", "Pick a country");
            Validator<ToggleFormValidator>(form, "Sub", "sub", v => v.m_IsSubValidator = true);
            Validator<ToggleFormValidator>(form, "Hidden", "hidden").gameObject.SetActive(false);
            Validator<ToggleFormValidator>(form, "OptOut", "opt out", v => v.m_ValidationType = ToggleFormValidator.ValidationType.Unchecked);
            int sent = 0, late = 0;
            var errors = new List<string>();
            var submit = Submit(form, () => sent++, errors);
            submit.GetComponent<Button>().onClick.AddListener(() => late++);
            submit.Click();

            Assert.Same(nok, mail.m_ValidationGraphic.sprite);
            Assert.Equal(0, sent);
            Assert.Equal(new[] { "Bad mail\nAccept the terms\nPick a country\n" }, errors);

            mail.GetComponent<InputField>().Type("Someone.Else@Example.org");
            Assert.Same(ok, mail.m_ValidationGraphic.sprite);
            tos.GetComponent<Toggle>().Click();
            country.GetComponent<Dropdown>().value = 3;
            submit.Click();
            Assert.Equal((1, 2), (sent, late));
            Assert.Single(errors);
            NoExceptions();
        }

        [Fact]
        public void InputValidationTypesCompareTextOrTheComputedNumber()
        {
            Start();
            var form = UI("Form");
            var cases = new (V type, M method, string value, string text, bool valid)[]
            {
                (V.NotEmpty, 0, "", "", false),
                (V.NotEmpty, M.Numeral, "", "", false),
                (V.Email, 0, "", "a.b@c.io", true),
                (V.Email, 0, "", "a@b", false),
                (V.Email, 0, "", "a b@c.io", false),
                (V.NotEqual, 0, "none", "none", false),
                (V.Equal, 0, "5", "5.0", false),
                (V.Equal, M.Numeral, "5", "5.0", true),
                (V.MoreOrEqual, M.Numeral, "18", "18", true),
                (V.More, M.Numeral, "18", "18", false),
                (V.LessOrEqual, M.Numeral, "10", "9.5", true),
                (V.Less, M.Numeral, "10", "10", false),
            };
            foreach (var c in cases)
            {
                var v = Validator<InputFieldFormValidator>(form, "F", "", x =>
                {
                    x.m_ValidationType = c.type;
                    x.m_ValueComputationMethodType = c.method;
                    x.m_ValidationValue = c.value;
                    x.GetComponent<InputField>().text = c.text;
                });
                Assert.True(c.valid == v.IsValid(), c.type + " " + c.method + " '" + c.text + "'");
            }

            // The custom method hands the number in; the formatted one reads the raw Value.
            var custom = Validator<InputFieldFormValidator>(form, "Custom", "", x =>
            {
                x.m_ValidationType = V.More;
                x.m_ValueComputationMethodType = M.CustomMethod;
                x.m_ValidationValue = "100";
                x.m_CustomComputationMethod.AddListener(s => s.SetNumeralValue(s.GetRawValue().Length * 60));
            });
            custom.GetComponent<InputField>().text = "ab";
            Assert.True(custom.IsValid());
            var money = UI("Money", form, false);
            money.AddComponent<FormattedInputField>().Format = "{0:N0}";
            var formatted = money.AddComponent<InputFieldFormValidator>();
            formatted.m_ValidationType = V.Less;
            formatted.m_ValueComputationMethodType = M.FormattedFieldNumeral;
            formatted.m_ValidationValue = "2000";
            money.GetComponent<FormattedInputField>().Value = "0";
            money.SetActive(true);
            money.GetComponent<FormattedInputField>().UpdateValue("1500");
            Assert.Equal("1500", money.GetComponent<InputField>().text);
            Assert.True(formatted.IsValid());
            money.GetComponent<InputField>().onEndEdit.Invoke("");
            Assert.False(formatted.IsValid());

            // A number that is no number is invalid; a formatted read on a plain field throws.
            var numeral = Validator<InputFieldFormValidator>(form, "N", "", x => x.m_ValidationValue = "1");
            numeral.m_ValueComputationMethodType = M.Numeral;
            numeral.GetComponent<InputField>().Type("twelve");
            Assert.False(numeral.IsValid());
            numeral.m_ValueComputationMethodType = M.FormattedFieldNumeral;
            Assert.Throws<InvalidCastException>(() => numeral.IsValid());
            NoExceptions();
        }

        [Fact]
        public void ClearFormEmptiesFieldsAndRestoresDropdownsRaisingTheirEvents()
        {
            Start();
            var form = UI("Form");
            var name = UI("Name", form).AddComponent<InputField>();
            var size = UI("Size", form).AddComponent<Dropdown>();
            size.value = 2;
            var money = UI("Money", form).AddComponent<FormattedInputField>();
            money.Format = "{0:N2}";
            var clearGo = UI("Clear", form, false);
            clearGo.AddComponent<ClearFormButton>().m_RootObjectToReset = form.transform;
            clearGo.SetActive(true);
            name.Type("Bob");
            size.value = 5;
            money.Type("12.5");
            var seen = new List<string>();
            name.onEndEdit.AddListener(s => seen.Add("name:" + s));
            size.onValueChanged.AddListener(v => seen.Add("size:" + v));
            money.onEndEdit.AddListener(s => seen.Add("money:" + s));

            clearGo.GetComponent<Button>().Click();
            Assert.Equal(("", 2, "0,00", "0"), (name.text, size.value, money.text, money.Value));
            Assert.Equal(new[] { "name:", "money:", "size:2", "size:2", "money:0" }, seen);
            NoExceptions();
        }

        [Fact]
        public void FormattedFieldShowsFormattedTextAndKeepsTheRawValue()
        {
            Start();
            var go = UI("Amount", null, false);
            var f = go.AddComponent<FormattedInputField>();
            f.Format = "{0:N2}";
            f.NumberGroupSeparator = " ";
            f.RemoveTrailingZeros = true;
            go.SetActive(true);
            f.Type("001234.5");
            Assert.Equal(("1 234,50", "1234.5", 1234.5f), (f.text, f.Value, f.GetFloatValue(null)));
            f.Click();
            Assert.Equal("1234.5", f.text);
            f.TypeText("7");
            Assert.Equal("7", f.text);
            f.EndEdit();
            Assert.Equal(("7,00", "7"), (f.text, f.Value));
            f.ClearOnClick = true;
            f.Type("");
            Assert.Equal(("0,00", ""), (f.text, f.Value));
            CultureInfo before = CultureInfo.CurrentCulture;
            try
            {
                // A comma device culture still reads the typed point as the decimal point.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                f.Type("12.5");
                Assert.Equal(("12,50", 12.5f), (f.text, f.GetFloatValue(null)));
            }
            finally { CultureInfo.CurrentCulture = before; }
        }

        [Fact]
        public void FormulaFieldsRecomputeWhenAVariableEditEndsAndCascade()
        {
            Start();
            var form = UI("Form");
            FormattedInputField Field(string n, string formula = null, params FormattedInputField[] vars)
            {
                var go = UI(n, form, false);
                FormattedInputField f = formula == null ? go.AddComponent<FormattedInputField>() : go.AddComponent<FormulaInputField>();
                f.Format = "{0}";
                if (formula != null)
                {
                    go.GetComponent<Formula>().m_Formula = formula;
                    go.GetComponent<Formula>().m_Variables = new List<FormattedInputField>(vars);
                }
                go.SetActive(true);
                return f;
            }
            var price = Field("Price");
            var count = Field("Count");
            var total = Field("Total", "{0}*{1}", price, count);
            var taxed = Field("Taxed", "{0}+({0}/10)", total);
            Field("Broken", "{0}", (FormattedInputField)null);
            EngineLoop.RunFrame();
            Assert.Contains(Debug.messages, m => m.Key == LogType.Error && m.Value.Contains("Variable #0 on formula input field /Form/Broken is null"));

            CultureInfo before = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                price.Type("2.5");
                Assert.Equal(("0", "0"), (total.Value, taxed.Value));
                count.Type("3");
                Assert.Equal(("7.5", "8.25"), (total.Value, taxed.Value));
            }
            finally { CultureInfo.CurrentCulture = before; }
            NoExceptions();
        }
    }
}
