/*
 * Eight screen-edge directions for a course over ground, plus Invalid.
 */
namespace ChartDll.Mobile.Model {
    public enum COGDirection { LeftTop, MiddleTop, RightTop, LeftMiddle, RightMiddle, LeftBottom, MiddleBottom, RightBottom, Invalid };
}
