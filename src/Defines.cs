/*
 * Enumerations for an external program's window position and height, each holding only None.
 */
namespace TCoreAPI
{
    public static class Defines
    {
        /**
         * 外部程式視窗位置
         */
        public enum ProcessWindowPosition
        {
            None
        }

        /**
         * 外部程式視窗高度
         */
        public enum ProcessWindowHeight
        {
            None
        }
    }
}
