// Stand-in for the Android platform: Android.Text (text-change event arguments, input types and filters, HTML text).
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Android.Runtime;

namespace Java.Lang
{
    public interface ICharSequence : IJavaObject
    {
    }
}

namespace Android.Text
{
    /// <summary>A text change: <paramref name="before"/> characters at <paramref name="start"/> were replaced by
    /// <paramref name="after"/> new ones (TextWatcher.onTextChanged).</summary>
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; }

        public int Start { get; }

        public int BeforeCount { get; }

        public int AfterCount { get; }
    }

    /// <summary>Raised once the text has changed (TextWatcher.afterTextChanged).</summary>
    public class AfterTextChangedEventArgs : EventArgs
    {
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        ClassDatetime = 4,
        TextVariationEmailAddress = 0x20,
        TextVariationPassword = 0x80
    }

    public interface IInputFilter : IJavaObject
    {
        /// <summary>The text to put in place of <paramref name="source"/> when it replaces <paramref name="dest"/>
        /// [dstart, dend), or null to accept it as it is.</summary>
        string Filter(string source, string dest, int dstart, int dend);
    }

    /// <summary>Keeps the text at most Max characters long.</summary>
    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max)
        {
            Max = max;
        }

        public int Max { get; }

        public string Filter(string source, string dest, int dstart, int dend)
        {
            var keep = Max - (dest.Length - (dend - dstart));
            return keep <= 0 ? string.Empty : keep >= source.Length ? null : source.Substring(0, keep);
        }
    }

    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    /// <summary>Text without spans, as a char sequence.</summary>
    internal sealed class PlainText : Java.Lang.Object, ISpanned
    {
        private readonly string _text;

        public PlainText(string text)
        {
            _text = text;
        }

        public override string ToString() => _text;
    }

    public enum FromHtmlOptions
    {
        ModeLegacy = 0,
        ModeCompact = 63
    }

    /// <summary>HTML text as a TextView shows it: the text without its tags, paragraphs and breaks as new lines.</summary>
    public static class Html
    {
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);

        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var text = Regex.Replace(source ?? string.Empty, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</(p|div|h[1-6]|li)>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", string.Empty);
            return new PlainText(WebUtility.HtmlDecode(text).Trim());
        }
    }
}
