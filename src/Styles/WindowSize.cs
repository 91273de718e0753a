/*
 * Lists the three window size choices as an enum.
 */
using System.Windows;

namespace SolmeRel.Styles;
public enum WindowSize
{
    x270,x480,x720
}
