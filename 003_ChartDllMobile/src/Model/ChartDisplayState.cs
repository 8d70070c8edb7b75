/*
 * Chart display modes. Free, BackToNormal and CourseUp are aliases with the same values as the
 * first three members.
 */
namespace ChartDll.Mobile.Model {
    public enum ChartDisplayState { Normal, FollowShipNorthUp, FollowShipCourseUp,
        Free = Normal, BackToNormal = FollowShipNorthUp, CourseUp = FollowShipCourseUp } ;
}
