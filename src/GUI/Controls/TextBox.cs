/*
 * Runs a single-line editable text field on top of Label: key presses reach the OnKeyPress handler
 * and are split into Ctrl combos, typed text and editing keys, and each path edits Text, the
 * cursor index and a selection held as an anchor plus a moving end. Every cursor move goes through
 * the CursorPos setter, which clamps, restarts the blink and scrolls the view so the cursor stays
 * in the padding box. Drawing measures prefix strings with the text font, using asterisks of equal
 * length when IsPassword is set. Mouse drags extend the selection on each Update between button
 * down and up.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XEL.GUI.Controls
{
    public class TextBox : Label
    {
        public bool IsPassword;
        /// <summary>
        /// Anchor of the selection, where it began; it may be greater than _selEnd when selecting
        /// leftward.
        /// </summary>
        protected int _selStart;
        /// <summary>
        /// Moving end of the selection, which follows the cursor during shift or mouse selection;
        /// equal to _selStart means nothing is selected.
        /// </summary>
        protected int _selEnd;
        /// <summary>
        /// Seconds into the current blink cycle; the CursorPos setter resets it so the cursor shows
        /// right after a move.
        /// </summary>
        private float cursorTimer;
        private bool showCursor;
        private int _cursorPos;
        private bool highlightingWithMouse;

        public Regex AllowedCharacters = new Regex("[a-zA-Z0-9].");
        /// <summary>
        /// A value of -1 means no length limit; InsertAtCursor trims input to fit any other value.
        /// </summary>
        public int MaxLength = -1;
        public Color SelectionColor = (Color)new HSL(190f, 0.5f, 0.5f, 0.3f);
        public float CursorTime = 0.5f;
        public IColor CursorColor = new HSL(35f, 0.65f, 0.6f, 0.7f);
        public Scalar2 CursorSize = new Scalar2((Scalar)2, Scalar.Pct(1f));

        public int SelectionStart
        {
            get
            {
                // Clamping on read keeps the index valid even after Text was shortened elsewhere.
                ValidateSelection();
                return _selStart;
            }
            set
            {
                _selStart = value;
                ValidateSelection();
            }
        }

        public int SelectionEnd
        {
            get
            {
                ValidateSelection();
                return _selEnd;
            }
            set
            {
                _selEnd = value;
                ValidateSelection();
            }
        }

        public int CursorPos
        {
            get
            {
                // Clamped on read as well as on write, because Text can shrink after the cursor
                // was set.
                return XELMath.Clamp(_cursorPos, 0, Text.Length);
            }
            set
            {
                _cursorPos = value;
                _cursorPos = XELMath.Clamp(_cursorPos, 0, Text.Length);
                cursorTimer = 0f;
                // Uses the new position, so scrolling follows every cursor move.
                ScrollToShowCursor();
            }
        }

        public Vector2 ActualCursorSize
        {
            get
            {
                Vector2 barSize;
                if (RenderStyle.Text.SFont == null)
                {
                    barSize = Vector2.Zero;
                }
                else
                {
                    barSize = RenderStyle.Text.SFont.MeasureString("|");
                }
                // The configured size is resolved against the measured "|" glyph, or against zero
                // when no font is loaded.
                return CursorSize.ToVector2(barSize);
            }
        }

        public Rectangle CursorBox
        {
            get
            {
                // Measures the text before the cursor, masked in password mode, to get the
                // cursor's x offset from the padding box's left edge.
                string textBeforeCursor;
                if (IsPassword)
                {
                    textBeforeCursor = new string('*', CursorPos);
                }
                else
                {
                    textBeforeCursor = Text.Substring(0, CursorPos);
                }
                Vector2 textSize;
                if (TextStyle.SFont == null)
                {
                    textSize = Vector2.Zero;
                }
                else
                {
                    textSize = TextStyle.SFont.MeasureString(textBeforeCursor);
                }
                Vector2 cursorSize = ActualCursorSize;
                Rectangle paddingBox = (Rectangle)RenderStyle.PaddingBox;
                // A positive ScrollX moves the text left, as it moves children, so subtracting it
                // moves the cursor with the scrolled text. It can land outside the padding box
                // until ScrollToShowCursor corrects it.
                return new Rectangle(paddingBox.X + (int)textSize.X - (int)Style.ScrollX, paddingBox.Y, (int)cursorSize.X, (int)cursorSize.Y);
            }
        }

        public int SelectionMinIndex
        {
            // The selection can run in either direction, so the min and max give the text range;
            // e.g. anchor 5, end 2 covers indices 2 to 4, length 3.
            get { return Math.Min(SelectionStart, SelectionEnd); }
        }

        public int SelectionMaxIndex
        {
            get { return Math.Max(SelectionStart, SelectionEnd); }
        }

        public int SelectionLength
        {
            get { return Math.Abs(SelectionStart - SelectionEnd); }
        }

        public bool TextIsSelected
        {
            get { return SelectionStart != SelectionEnd; }
        }

        public bool NoTextIsSelected
        {
            get { return SelectionStart == SelectionEnd; }
        }

        public string SelectedText
        {
            get
            {
                if (string.IsNullOrEmpty(Text))
                {
                    return string.Empty;
                }
                if (!TextIsSelected)
                {
                    return string.Empty;
                }
                // Substring relies on the getters clamping both ends to Text.Length.
                return Text.Substring(SelectionMinIndex, SelectionLength);
            }
        }

        public string TextBeforeSelection
        {
            get
            {
                if (string.IsNullOrEmpty(Text))
                {
                    return string.Empty;
                }
                if (SelectionMinIndex == 0)
                {
                    return string.Empty;
                }
                return Text.Substring(0, SelectionMinIndex);
            }
        }

        public string TextAfterSelection
        {
            get
            {
                if (string.IsNullOrEmpty(Text))
                {
                    return string.Empty;
                }
                if (SelectionMaxIndex == Text.Length)
                {
                    return string.Empty;
                }
                return Text.Substring(SelectionMaxIndex, Text.Length - SelectionMaxIndex);
            }
        }

        protected void ValidateSelection()
        {
            _selEnd = (int)MathHelper.Clamp(_selEnd, 0f, Text.Length);
            _selStart = (int)MathHelper.Clamp(_selStart, 0f, Text.Length);
        }

        /// <summary>
        /// Same rectangle DrawSelection builds before clipping; this one is not clipped to the
        /// padding box.
        /// </summary>
        public Rectangle HighlightBox
        {
            get
            {
                string before = TextBeforeSelection;
                string selected = SelectedText;
                if (IsPassword)
                {
                    before = new string('*', before.Length);
                    selected = new string('*', selected.Length);
                }
                Vector2 beforeSize = TextStyle.SFont.MeasureString(before);
                Vector2 selectedSize = TextStyle.SFont.MeasureString(selected);
                Rectangle paddingBox = (Rectangle)RenderStyle.PaddingBox;
                return new Rectangle(paddingBox.X + (int)beforeSize.X - (int)Style.ScrollX, paddingBox.Y, (int)selectedSize.X, (int)selectedSize.Y);
            }
        }

        public TextBox()
        {
            Focusable = true;
            Events.OnKeyPress += TypingTrigger;
            // Losing focus puts the cursor at 0 and clears any selection.
            Events.OnUnFocus += ctrl =>
            {
                CursorToStart();
            };
            Events.OnMouseLeftDown += ctrl =>
            {
                highlightingWithMouse = true;
                AdjustPosByMouse();
                // Collapses the selection at the clicked index, so a drag starting here extends
                // from this anchor.
                Select(CursorPos, 0);
            };
            Events.OnMouseLeftUp += ctrl =>
            {
                highlightingWithMouse = false;
            };
        }

        public override void Update(float timeInSec)
        {
            base.Update(timeInSec);
            UpdateFlashingCursor(timeInSec);
            if (IsFocused)
            {
                // Text is swapped for asterisks of the same length while the mouse adjusts the
                // cursor, then restored, so indices found on the masked text match the real one.
                string realText = null;
                if (IsPassword)
                {
                    realText = Text;
                    Text = new string('*', Text.Length);
                }
                // Only the moving end follows the mouse; the anchor stays where the button went
                // down.
                if (highlightingWithMouse && Xel.Input.Mouse.Current.Left)
                {
                    AdjustPosByMouse();
                    SelectionEnd = CursorPos;
                }
                if (realText != null)
                {
                    Text = realText;
                }
            }
        }

        public override void UpdateStyleStages()
        {
            // The base stage runs on a masked string of equal length, and the real text is put
            // back afterwards.
            string realText = null;
            if (IsPassword)
            {
                realText = Text;
                Text = new string('*', Text.Length);
            }
            base.UpdateStyleStages();
            if (realText != null)
            {
                Text = realText;
            }
        }

        /// <summary>
        /// Cycle with CursorTime 0.5: shown from 0 to 0.5 s, hidden from 0.5 to 1.0 s, then the
        /// timer resets; a hidden or unfocused box keeps the cursor off.
        /// </summary>
        protected void UpdateFlashingCursor(float time)
        {
            if (IsFocused && Visible)
            {
                cursorTimer += time;
                if (cursorTimer < CursorTime)
                {
                    showCursor = true;
                    return;
                }
                if (cursorTimer < CursorTime * 2f)
                {
                    showCursor = false;
                    return;
                }
                showCursor = false;
                cursorTimer = 0f;
                return;
            }
            showCursor = false;
        }

        public override void Draw(ScalarRectangle? clip)
        {
            // Order matters: the text is drawn first, then the translucent selection over it, then
            // the cursor on top.
            base.Draw(clip);
            DrawSelection();
            DrawCursor();
        }

        public void DrawSelection()
        {
            // With no font loaded there is nothing to measure a selection by, as in CursorBox.
            if (TextStyle.SFont == null) return;
            string before = TextBeforeSelection;
            string selected = SelectedText;
            if (IsPassword)
            {
                before = new string('*', before.Length);
                selected = new string('*', selected.Length);
            }
            Vector2 beforeSize = TextStyle.SFont.MeasureString(before);
            Vector2 selectedSize = TextStyle.SFont.MeasureString(selected);
            Rectangle paddingBox = (Rectangle)RenderStyle.PaddingBox;
            Rectangle highlight = new Rectangle(paddingBox.X + (int)beforeSize.X - (int)Style.ScrollX, paddingBox.Y, (int)selectedSize.X, (int)selectedSize.Y);
            // Clipping to the padding box: with the box spanning x 10 to 200, a highlight at x 180
            // and width 50 shrinks to width 20; one at x 0 and width 50 becomes x 10, width 40.
            if (highlight.Right > paddingBox.Right)
            {
                highlight.Width -= highlight.Right - paddingBox.Right;
            }
            if (highlight.Left < paddingBox.Left)
            {
                int overflow = paddingBox.Left - highlight.Left;
                highlight.Width -= overflow;
                highlight.X += overflow;
            }
            Xel.Graphics.Begin2D();
            Xel.Graphics.DrawSprite(Xel.Graphics.BlankPixel, highlight, SelectionColor);
            Xel.Graphics.End2D();
        }

        public void DrawCursor()
        {
            if (showCursor)
            {
                Xel.Graphics.Begin2D();
                Xel.Graphics.DrawSprite(Xel.Graphics.BlankPixel, CursorBox, CursorColor.ToXNA());
                Xel.Graphics.End2D();
            }
        }

        private static void TypingTrigger(Control ctrl)
        {
            (ctrl as TextBox).ProcessTyping(XEL.Input.TypeCapturer.Listen());
        }

        /// <summary>
        /// A recognised combo consumes the whole batch, so its letter is not also typed and no
        /// editing keys run.
        /// </summary>
        private void ProcessTyping(XEL.Input.TypingResult result)
        {
            if (!ProcessCombos(result))
            {
                ProcessText(result);
                ProcessNonText(result);
            }
        }

        private bool ProcessCombos(XEL.Input.TypingResult result)
        {
            // Only the left Control key is checked; when several letters arrive together, the
            // first match in the order c, x, v, a wins.
            if (result.NonText.Contains(Keys.LeftControl))
            {
                if (result.Text.IndexOf('c') > -1)
                {
                    Copy();
                    return true;
                }
                if (result.Text.IndexOf('x') > -1)
                {
                    Cut();
                    return true;
                }
                if (result.Text.IndexOf('v') > -1)
                {
                    Paste();
                    return true;
                }
                if (result.Text.IndexOf('a') > -1)
                {
                    SelectAllText();
                    return true;
                }
            }
            return false;
        }

        private void ProcessText(XEL.Input.TypingResult result)
        {
            if (!string.IsNullOrEmpty(result.Text))
            {
                if (TextIsSelected)
                {
                    ReplaceSelection(result.Text);
                }
                else
                {
                    InsertAtCursor(result.Text);
                }
            }
            FilterText();
        }

        private static bool IsHorizontalArrow(Keys key)
        {
            return key == Keys.Left || key == Keys.Right;
        }

        private void ProcessNonText(XEL.Input.TypingResult result)
        {
            // Backspace and Delete are applied before any movement key in the same batch.
            if (result.NonText.Contains(Keys.Back))
            {
                BackSpace();
            }
            if (result.NonText.Contains(Keys.Delete))
            {
                DeleteKey();
            }
            // With Shift held, arrows, Home and End extend the selection and the early return
            // skips plain movement; Shift wins over Control when both are held.
            if (result.NonText.Contains(Keys.LeftShift))
            {
                result.NonText.Where(IsHorizontalArrow).ToList().ForEach(ArrowWithShift);
                if (result.NonText.Contains(Keys.Home))
                {
                    SelectCursorToStart();
                }
                if (result.NonText.Contains(Keys.End))
                {
                    SelectCursorToEnd();
                }
                return;
            }
            // Control plus an arrow jumps to the start or end; Home and End are ignored in this
            // branch.
            if (result.NonText.Contains(Keys.LeftControl))
            {
                result.NonText.Where(IsHorizontalArrow).ToList().ForEach(ArrowWithCtrl);
                return;
            }
            result.NonText.Where(IsHorizontalArrow).ToList().ForEach(Arrow);
            if (result.NonText.Contains(Keys.Home))
            {
                CursorToStart();
            }
            if (result.NonText.Contains(Keys.End))
            {
                CursorToEnd();
            }
        }

        private void AdjustPosByMouse()
        {
            int mouseX = Xel.Input.Mouse.Current.X;
            int previousX = 0;
            // Walks each cursor index from 0 to Text.Length and stops at the first one whose left
            // edge is at or past the mouse. If the mouse is right of all text, the cursor ends at
            // Text.Length.
            // The field is stepped, so the view does not scroll while it is searched; the cursor
            // is set once at the end.
            for (int i = 0; i <= Text.Length; i++)
            {
                // The cursor moves to the first boundary at or right of the mouse, not the nearest
                // one: with boundaries at x 10, 18 and 26 and the mouse at 20, the cursor lands at
                // index 2.
                _cursorPos = i;
                int cursorX = CursorBox.X;
                if (previousX <= mouseX && mouseX <= cursorX)
                {
                    break;
                }
                previousX = cursorX;
            }
            CursorPos = _cursorPos;
        }

        public void ScrollToShowCursor()
        {
            Rectangle paddingBox = (Rectangle)RenderStyle.PaddingBox;
            Rectangle cursorBox = CursorBox;
            // Scrolls only as far as needed, and in one direction per call: with the padding box's
            // right edge at 200 and the cursor's right edge at 215, ScrollX grows by 15; with the
            // left edges at 10 and 4, it shrinks by 6.
            if (cursorBox.Right > paddingBox.Right)
            {
                // The same value goes into the render, cascaded and own styles so the next layout
                // does not overwrite the scroll.
                RenderStyle.ScrollX = CascadedStyle.ScrollX = Style.ScrollX = Style.ScrollX + (cursorBox.Right - paddingBox.Right);
                return;
            }
            if (cursorBox.Left < paddingBox.Left)
            {
                RenderStyle.ScrollX = CascadedStyle.ScrollX = Style.ScrollX = Style.ScrollX - (paddingBox.Left - cursorBox.Left);
            }
        }

        public string Copy()
        {
            // In password mode nothing is copied and an empty string is returned, so the real text
            // never reaches the clipboard.
            if (IsPassword)
            {
                return "";
            }
            string selected = SelectedText;
            if (!string.IsNullOrEmpty(selected))
            {
                XEL.Input.Clipboard.Set(selected);
            }
            return selected;
        }

        public string Cut()
        {
            if (IsPassword)
            {
                return "";
            }
            string selected = SelectedText;
            // The clipboard is written only when something is selected; otherwise the text and the
            // clipboard are left unchanged.
            if (SelectionLength > 0)
            {
                XEL.Input.Clipboard.Set(selected);
                DeleteSelection();
            }
            return selected;
        }

        public string Paste()
        {
            string pasted = XEL.Input.Clipboard.Get();
            // Keeps only printable ASCII (32 to 126), which drops newlines and tabs from pasted
            // text; the replacement then obeys MaxLength through InsertAtCursor.
            pasted = FilterForIllegal(pasted);
            ReplaceSelection(pasted);
            return pasted;
        }

        public void SelectAllText()
        {
            // Clears the old selection first so SelectCursorToEnd anchors at 0 and ends at
            // Text.Length, with the cursor at the end.
            DeselectText();
            CursorPos = 0;
            SelectCursorToEnd();
        }

        public void Select(int startIndex, int count)
        {
            // A count that runs past the text is clamped by ValidateSelection.
            SelectTo(startIndex, startIndex + count);
        }

        public void DeselectText()
        {
            SelectTo(0, 0);
        }

        public void DeleteSelection()
        {
            if (SelectionLength > 0)
            {
                // The cursor lands at the start of the removed range, where the next typed text
                // goes.
                CursorPos = SelectionMinIndex;
                Text = Text.Remove(SelectionMinIndex, SelectionLength);
                DeselectText();
            }
        }

        public void ReplaceSelection(string replaceWith)
        {
            DeleteSelection();
            InsertAtCursor(replaceWith);
        }

        public void SelectTo(int startIndex, int endIndex)
        {
            // Fields are written directly and validated once, so neither end is clamped against
            // the other's old value.
            _selStart = startIndex;
            _selEnd = endIndex;
            ValidateSelection();
        }

        public void SelectCursorToStart()
        {
            // With no selection, the anchor starts at the cursor: with "hello" and the cursor at
            // 3, Shift+Home selects indices 0 to 2.
            if (NoTextIsSelected)
            {
                SelectTo(CursorPos, 0);
            }
            CursorPos = _selEnd = 0;
        }

        public void SelectCursorToEnd()
        {
            if (NoTextIsSelected)
            {
                SelectTo(CursorPos, Text.Length);
            }
            CursorPos = _selEnd = Text.Length;
        }

        public void SelectForward()
        {
            if (NoTextIsSelected)
            {
                _selStart = CursorPos;
                // The assignment hands the unclamped cursor + 1 to _selEnd, so at the end of
                // "hello" it briefly holds 6 until ValidateSelection clamps it to 5.
                _selEnd = CursorPos = CursorPos + 1;
                ValidateSelection();
                return;
            }
            // With a selection already present, only the moving end and the cursor advance; the
            // anchor stays put.
            SelectionEnd = CursorPos = CursorPos + 1;
        }

        public void SelectBackward()
        {
            if (NoTextIsSelected)
            {
                _selStart = CursorPos;
                _selEnd = CursorPos = CursorPos - 1;
                ValidateSelection();
                return;
            }
            SelectionEnd = CursorPos = CursorPos - 1;
        }

        public void InsertAtCursor(string textToInsert)
        {
            // Only as much of the insert as fits under MaxLength goes in, so the text already
            // there is kept; a full box takes nothing.
            if (MaxLength > -1 && Text.Length + textToInsert.Length > MaxLength)
            {
                // Example: MaxLength 5, text "abc", insert "defg" gives "abcde"; a full box takes
                // nothing.
                textToInsert = textToInsert.Substring(0, Math.Max(0, MaxLength - Text.Length));
            }
            Text = Text.Insert(CursorPos, textToInsert);
            // The cursor moves past the inserted text, which may be shorter than what was asked
            // for.
            CursorPos += textToInsert.Length;
        }

        public void CursorToStart()
        {
            if (TextIsSelected)
            {
                DeselectText();
            }
            CursorPos = 0;
        }

        public void CursorToEnd()
        {
            if (TextIsSelected)
            {
                DeselectText();
            }
            CursorPos = Text.Length;
        }

        public void ArrowWithCtrl(Keys key)
        {
            switch (key)
            {
                case Keys.Left:
                    CursorToStart();
                    break;
                case Keys.Right:
                    CursorToEnd();
                    break;
            }
        }

        public void ArrowWithShift(Keys key)
        {
            switch (key)
            {
                case Keys.Left:
                    SelectBackward();
                    break;
                case Keys.Right:
                    SelectForward();
                    break;
            }
        }

        public void Arrow(Keys key)
        {
            // When text is selected, an arrow only clears the selection and leaves the cursor
            // where it was.
            if (TextIsSelected)
            {
                DeselectText();
                return;
            }
            switch (key)
            {
                case Keys.Left:
                    if (CursorPos > 0)
                    {
                        CursorPos -= 1;
                    }
                    break;
                case Keys.Right:
                    if (CursorPos < Text.Length)
                    {
                        CursorPos += 1;
                    }
                    DeselectText();
                    break;
            }
        }

        public void BackSpace()
        {
            if (TextIsSelected)
            {
                DeleteSelection();
                return;
            }
            if (CursorPos > 0)
            {
                // The cursor steps back first and the character now at the cursor is removed,
                // which is the one before the old position.
                CursorPos -= 1;
                Text = Text.Remove(CursorPos, 1);
            }
        }

        public void DeleteKey()
        {
            if (TextIsSelected)
            {
                DeleteSelection();
                return;
            }
            // Delete removes the character after the cursor and leaves the cursor where it is.
            if (CursorPos < Text.Length)
            {
                Text = Text.Remove(CursorPos, 1);
            }
        }

        public void ClearText()
        {
            // Text is emptied before the cursor is set, so the clamp and scroll work on the empty
            // string.
            Text = "";
            CursorPos = 0;
            DeselectText();
        }

        protected static string FilterForIllegal(string textToFilter)
        {
            StringBuilder filtered = new StringBuilder(textToFilter.Length);
            for (int i = 0; i < textToFilter.Length; i++)
            {
                if (textToFilter[i] > 31 && textToFilter[i] < 127)
                {
                    filtered.Append(textToFilter[i]);
                }
            }
            return filtered.ToString();
        }

        public static void FilterText(Regex filter, string textToFilter)
        {
        }

        public void FilterText()
        {
            FilterText(AllowedCharacters, Text);
        }
    }
}
