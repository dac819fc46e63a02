/*
 * Declares a callback contract that receives a Result-derived value through onResult.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
	public interface ResultCallback<R> where R : Com.Google.Android.Gms.Common.Api.Result
	{
		void onResult (R arg_Result_1);
	}
}
