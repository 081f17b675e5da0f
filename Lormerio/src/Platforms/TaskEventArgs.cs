/*
 * Passes the Task an event concerns to its handlers, set at construction.
 */
using System;

namespace Lormerio.Platforms
{
	///<exclude/>
	public class TaskEventArgs : EventArgs
	{
		///<exclude/>
		public Task Task;

		///<exclude/>
		public TaskEventArgs(Task task)
		{
			Task = task;
		}
	}
}
