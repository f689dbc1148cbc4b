/*
 * Pairs an Android activity result code with its returned intent. IsOk tests for Result.Ok, and
 * IntResultCode exposes the raw integer, for example -1 for Ok.
 */
using Android.App;
using Android.Content;

namespace Veltalix.Mobile.TalviDor.Android.Services.GPay
{
    public class ActivityResultValue
    {
        public ActivityResultValue(Result resultCode, Intent intent)
        {
            ResultCode = resultCode;
            Intent = intent;
        }

        public Result ResultCode { get; }
        public Intent Intent { get; }

        public bool IsOk
        {
            get { return ResultCode == Result.Ok; }
        }

        public int IntResultCode
        {
            get { return (int) ResultCode; }
        }
    }
}
