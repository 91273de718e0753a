/*
 * Holds application-wide settings: snapshot overwrite and similarity limits, the modifier keys for
 * forcing manual input and opening the snapshot folder, the snapshot folder path and a dropdown
 * scroll speed factor.
 */
using System;
using System.IO;
using System.Windows.Input;
using static Wpf.Ui.Appearance.Accent;

namespace SolmeRel
{
    public static class Constants
    {
        public static readonly bool PreventSnapshotOverwriting = true;
        public static readonly int SimilarSnapshotLimit = 20;
        public const Key Key_ForceManualInput = Key.LeftShift;
        public const Key Key_OpenSnapshotFolder = Key.LeftAlt;
        /// <summary>
        /// Recomputed on every access, for example Pictures\Runtime\SolmeRel.
        /// </summary>
        public static string SnapshotPath =>
            Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
            "Runtime",
            "SolmeRel");

        public const double DropdownScrollSpeed = 0.5;
    }
}
