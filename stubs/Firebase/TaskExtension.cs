// Stand-in for Firebase's task extensions: continuations that run on the engine's main thread, on a later frame.
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Extensions
{
	public static class TaskExtension
	{
		public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
		{
			return task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.None, Runtime.scheduler);
		}

		public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
		{
			return task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.None, Runtime.scheduler);
		}
	}
}
