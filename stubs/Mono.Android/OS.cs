// Part of the stand-in for the Android platform (Mono.Android): Android.OS — AsyncTask, Handler, Bundle, IParcelable.
using System.Linq;

namespace Android.OS
{
	/// <summary>A task that runs at once: Execute calls DoInBackground, then OnPostExecute with its result.</summary>
	public abstract class AsyncTask
	{
		protected abstract Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params);

		/// <summary>Gets the result of DoInBackground; the default does nothing.</summary>
		protected virtual void OnPostExecute(Java.Lang.Object result) { }

		public AsyncTask Execute(params Java.Lang.Object[] @params)
		{
			Java.Lang.Object result = DoInBackground(@params ?? new Java.Lang.Object[0]);
			OnPostExecute(result);
			return this;
		}
	}

	/// <summary>
	/// The typed task: DoInBackground defaults to RunInBackground, and OnPostExecute(TResult) gets
	/// the Java.Lang.Object result converted back to TResult.
	/// </summary>
	public abstract class AsyncTask<TParams, TProgress, TResult> : AsyncTask
	{
		protected abstract TResult RunInBackground(params TParams[] @params);

		protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] native_parms)
		{
			TParams[] typed = native_parms.Select(p => Java.Lang.Object.To<TParams>(p)).ToArray();
			return Java.Lang.Object.From(RunInBackground(typed));
		}

		protected override void OnPostExecute(Java.Lang.Object result)
		{
			OnPostExecute(Java.Lang.Object.To<TResult>(result));
		}

		/// <summary>Gets the converted result; the default does nothing.</summary>
		protected virtual void OnPostExecute(TResult result) { }

		public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
		{
			base.Execute((@params ?? new TParams[0]).Select(p => Java.Lang.Object.From(p)).ToArray());
			return this;
		}
	}

	/// <summary>The stand-in runs everything at once, on the calling thread.</summary>
	public class Handler { }

	/// <summary>Saved state handed to OnCreate; the stand-in never has any (OnCreate gets null).</summary>
	public sealed class Bundle { }

	/// <summary>Marks a value that can travel in an intent as a parcelable extra.</summary>
	public interface IParcelable { }
}
