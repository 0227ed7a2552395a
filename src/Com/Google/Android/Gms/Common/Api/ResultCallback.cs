/*
 * Declares a callback that gets a finished result of type R, which must implement Result, through
 * onResult.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	public interface ResultCallback<R>
		where R: Result
	{
		void onResult(R arg_Result_1);
	}
}
