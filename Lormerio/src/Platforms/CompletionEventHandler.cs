/*
 * Event arguments that carry the Task an event concerns, plus handler delegates for begin and
 * completion events.
 */
using System;

namespace Lormerio
{
	namespace Platforms
	{
		public class CompletionEventArgs : EventArgs
		{
			public Task Task;

			public CompletionEventArgs(Task task)
			{
				this.Task = task;
			}
		}

		public delegate void BeginEventHandler(object sender, CompletionEventArgs e);
		public delegate void CompletionEventHandler(object sender, CompletionEventArgs e);
	}
}
