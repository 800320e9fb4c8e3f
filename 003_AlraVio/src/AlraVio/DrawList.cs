using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;

namespace AlraVio
{
    /// <summary>
    /// 描画リスト
    /// </summary>
    public class DrawList
    {
        /// <summary>
        /// 次リスト
        /// </summary>
        public DrawList next;

        /// <summary>
        /// 前リスト
        /// </summary>
        public DrawList prev;

        /// <summary>
        /// 描画サイン
        /// </summary>
        public DrawSign drawSign;

        /// <summary>
        /// ペン
        /// </summary>
        public Pen pen;
        /// <summary>
        /// 四角形
        /// </summary>
        public Rect rect;
        /// <summary>
        /// Name of this item; nothing in this class checks that it is unique.
        /// </summary>
        public string name;
        /// <summary>
        /// リスト順に振る番号
        /// </summary>
        public int cnt;
        /// <summary>
        /// Image for this item; it stays null until assigned, since this class sets no default.
        /// </summary>
        public Image image;
    }
}
