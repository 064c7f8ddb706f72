/*
 * Public contract for running a test chosen by ETestType, plus Exit.
 */
namespace BelreDor.BLL.Test
{
    public enum ETestType
    {
        GrayAuto,

        GraySingle,

        Grid,

        UnitShow,

        ColorGradation,

        Location,

        FormSetting,

        LocationSet
    }

    public interface ITest
    {
        void Test(ETestType type);

        void Exit();
    }
}
