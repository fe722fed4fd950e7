/*
 * Combines rich text with a touch screen keyboard. A tap inside the box opens the keyboard, seeded
 * with the current text. Each OnUpdate then copies the keyboard's text back into the shown text
 * until the keyboard reports done. The mKeyboard field links these steps. With mIsForEdit, the
 * shown text is blanked while typing and inputString keeps the entry. Otherwise the shown text
 * follows the keyboard live. ReplaceText filters both paths by keyboard type, and GetKeyBoardType
 * maps the local enum to Unity's keyboard type when the keyboard opens.
 */
using UnityEngine;
using System.Text.RegularExpressions;

namespace WelteNix
{
    /**
     * ユーザー入力とテキスト表示を合わせたクラス
     */
    public class GmObjEditText : GmObjRichText
    {
        /**
         * キーボードのタイプ
         */
        public enum KEYBOARD_TYPE {
            /// <summary>
            /// Each value maps one to one to a Unity TouchScreenKeyboardType in GetKeyBoardType.
            /// </summary>
            DEFAULT,
            NUMBERSANDPUNCTUATION,
            NUMBERPAD,
            PHONEPAD,
        };

        /// <summary>
        /// Private and set only by SetKeyBoardType; it also decides the digits-only filtering in
        /// ReplaceText.
        /// </summary>
        private KEYBOARD_TYPE keyboardType { get; set; }
        
        /// <summary>
        /// Non-null while a keyboard opened by OnTap is being followed; OnUpdate sets it back to
        /// null once the keyboard reports done, which ends the copying.
        /// </summary>
        private TouchScreenKeyboard mKeyboard; // テキスト入力用TouchScreenKeyboard

        private int mTextMaxLength;

        /**
         * 文字列長
         */
        public int TextMaxLength {
            get { return (mTextMaxLength); }
        }

        private bool mIsMultiLine;
        public bool mIsForEdit;

        /// <summary>
        /// Holds the filtered keyboard text in edit mode; it stays null until the first update with
        /// an open keyboard, and SetText receives it as it is once the keyboard is gone.
        /// </summary>
        private string inputString;

        public GmObjEditText(string ID, string src, GmObjDraw.LAYER layer, int pri, float posX, float posY, float w, float h, float size, int maxline, int maxTextLength, GmObjDraw.ANCHOR anchor, GmObjText.ALIGN align, bool visible, bool isLoadClipping, bool isMultiLineInput)
            : base(ID, src, layer, pri, posX, posY, w, h, size, maxline, maxTextLength, anchor, align, visible, isLoadClipping) {
           
            keyboardType = KEYBOARD_TYPE.DEFAULT;
            mIsMultiLine = isMultiLineInput;
            // Zero turns off the length limit check in OnTap, and the constructor never sets
            // anything else.
            mTextMaxLength = 0;
        }

        #region OPERATIONS:作成/破棄/更新/描画/TOUCH等
        /**
         * 初期化
         */
        override public void OnInit()
        {
            base.OnInit();
        }

        /**
         * 更新
         */
        override public void OnUpdate()
        {
            // In edit mode the shown text is cleared while the keyboard is open and restored from
            // inputString once it closes.
            if (mIsForEdit)
            {
                if (mKeyboard != null)
                {
                    var keyboard = mKeyboard;
                    // Filtering is written back to the keyboard, so with NUMBERPAD typed
                    // non-digits disappear from the keyboard field too.
                    keyboard.text = ReplaceText(keyboard.text);

                    // クリア
                    SetText("");

                    inputString = keyboard.text;
                    inputString = ReplaceText(inputString);

                    // The last text read in this frame is kept in inputString, so dropping the
                    // keyboard here loses nothing; the next update shows it.
                    if (keyboard.done)
                    {
                        mKeyboard = null;
                    }
                }
                else
                {
                    SetText(inputString);
                }
                
            }
            else
            {
                // Outside edit mode, when the keyboard reports done, the final filtered text is
                // shown and the keyboard is dropped.
                if (mKeyboard != null)
                {
                    var keyboard = mKeyboard;
                    if (keyboard.done)
                    {
                        keyboard.text = ReplaceText(keyboard.text);
                        SetText(keyboard.text);
                        mKeyboard = null;
                    }
                    else if (!keyboard.text.Equals(GetText()))
                    {
                        // Runs only when the keyboard text differs from the shown text. Writing
                        // GetText back makes the keyboard hold what the text object now stores, so
                        // the next frame sees no change unless more is typed.
                        keyboard.text = ReplaceText(keyboard.text);
                        SetText(keyboard.text);
                        keyboard.text = GetText();
                    }
                }
            }
            base.OnUpdate();
        }

        /**
         * 廃棄
         */
        override public void OnRelease()
        {
            base.OnRelease();
        }

        /**
         * タッチ開始時処理
         * その部分をクリックされたら，TouchScreenKeyboardを表示させる
         */
        override public void OnTap(float x, float y, GmObjDraw touchObj)
        {
            // 親クラスのタッチ処理を呼び出し(リスナー)
            base.OnTap(x, y, this);

            // The base call has already run the listener and children with its own checks. These
            // checks are repeated here so the keyboard opens only for an enabled object hit inside
            // its own box.
            if (!touchEnable) {
                return;
            }

            if (!Clipping(x, y))
            {
                TouchScreenKeyboard openedKeyboard = null;
                if (mIsMultiLine)
                {
                    // Unity's Open overload takes autocorrection and multiline flags; both are
                    // turned on only for multiline input.
                    openedKeyboard = TouchScreenKeyboard.Open(GetText(), GetKeyBoardType(), true, true);
                }
                else
                {
                   openedKeyboard = TouchScreenKeyboard.Open(GetText(), GetKeyBoardType());
                }

                // このやり方だと入った瞬間に既存のテキストが入っているけど挙動的には問題ない
                mKeyboard = openedKeyboard;
                // The keyboard is kept even when it did not open as active.
                if (openedKeyboard != null && openedKeyboard.active)
                {
                    if (mTextMaxLength > 0 && openedKeyboard.text.Length >= mTextMaxLength)
                    {
                        // テキストの長さが指定された文字数を超えていた場合，指定された文字数で切る 
                        var newText = openedKeyboard.text.Substring(0, mTextMaxLength);
                    }

                    // ウインドウにテキストを割り当て
                    SetText(openedKeyboard.text);
                }
                else
                {
                    Debug.Log("TouchScreenKeyboardを開けません");
                }
            }
        }

        /**
         * 描画
         */
        override public void OnGUI()
        {
            // GUI系の描画処理
            base.OnGUI();
        }

        #endregion
        #region その他処理
        public void SetKeyBoardType(KEYBOARD_TYPE type)
        {
            this.keyboardType = type;
        }
        private TouchScreenKeyboardType GetKeyBoardType() {

            // Starts as Default, so any value not matched by a case falls through the default
            // branch to the standard keyboard.
            TouchScreenKeyboardType getKeyboardType = TouchScreenKeyboardType.Default;

            switch (keyboardType)
            {
                case KEYBOARD_TYPE.DEFAULT:
                    getKeyboardType = TouchScreenKeyboardType.Default;
                    break;
                case KEYBOARD_TYPE.NUMBERSANDPUNCTUATION:
                    getKeyboardType = TouchScreenKeyboardType.NumbersAndPunctuation;
                    break;
                case KEYBOARD_TYPE.NUMBERPAD:
                    getKeyboardType = TouchScreenKeyboardType.NumberPad;
                    break;
                case KEYBOARD_TYPE.PHONEPAD:
                    getKeyboardType = TouchScreenKeyboardType.PhonePad;
                    break;
                    default:
                    break;
            }
            return (getKeyboardType);
        }

        private string ReplaceText(string text) {

            string returnText = text;
            // Only NUMBERPAD drops every non-digit character; other types are left as typed.
            if (text.Length > 0 && keyboardType == KEYBOARD_TYPE.NUMBERPAD) {
                // Example: "12-3a4" becomes "1234". An empty string skips the regex and is
                // returned unchanged.
                returnText = Regex.Replace(returnText, "[^0-9]", System.String.Empty);
            }

            return (returnText);
        }
        #endregion
    }
}
