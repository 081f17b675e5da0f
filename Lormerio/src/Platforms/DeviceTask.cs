#region Namespaces

using System;
using System.IO;
using System.Threading;
using System.Collections;
using System.Net;
using Lormerio.IO;

#endregion

namespace Lormerio.Platforms
{
	#region TaskManager Class

	/// <summary>
	/// The TaskManager class manages a queue of device tasks.
	/// </summary>
	public class TaskManager
	{
		#region Private Members
		private System.Threading.Thread m_thread         = null;
		private bool                    m_enabled        = false;
		private Queue                   m_queue;
		private System.Collections.ArrayList m_delay;
		private Task                    m_currentTask;
		#endregion

		#region Constructors

		/// <summary>
		/// Created a new TaskManager.
		/// </summary>
		public TaskManager()
			: base()
		{
			m_delay         = new ArrayList();
			m_queue         = new Queue();
			this.Enabled	= true;
			m_currentTask   = null;
		}

		#endregion

		#region Destructors

		/// <summary>
		/// Finalizes a TaskManager that is no longer needed.
		/// </summary>
		~TaskManager()
		{
			this.Enabled    = false;
		}

		#endregion

		#region Methods

		#region AddTask

		/// <summary>
		/// The AddTask method adds a task to the job queue.
		/// </summary>
		/// 
		/// <param name="task">
		/// The task to add to the queue.
		/// </param>
		/// 
		/// <returns>If the task is not already in the queue then true is returned, otherwise false.</returns>
		public bool AddTask(Task task)
		{
			// make sure task is not already in queue; the service thread takes from it under the
			// same lock
			lock (m_queue)
			{
				foreach(Task tk in m_queue)
				{
					// Reference comparison only; subclasses whose Equals always returns true are
					// unaffected because == on Task is not overloaded.
					if(tk == task)
					{
						return false;
					}
				}
			}

			//Send the task to the user interface, so it can show this is coming as a new item 
			Post?.Invoke(this, new TaskEventArgs(task));

			//Clear the exceptions
			if(task.Device != null)
				task.Device.m_exception = null;
				
			// queue the task
			lock (m_queue)
				m_queue.Enqueue(task);
			return true;
		}

		#endregion

		#region AddTask

		/// <summary>
		/// The AddTask method adds a task to be launched at a later time.
		/// </summary>
		/// 
		/// <param name="task">
		/// The task to add to the queue.
		/// </param>
		/// 
		/// <param name="seconds">
		/// The number of seconds before launching the task.
		/// </param>
		/// 
		/// <returns>Always true.</returns>
		public bool AddTask(Task task, int seconds)
		{
			// Delayed tasks skip the duplicate check and the Post event; they are queued only once
			// their time is due.
			DelayTask dly = new DelayTask(task, seconds);
			lock (m_delay)
				m_delay.Add( dly );
			return true;
		}

		#endregion

		#region CancelAllTasks

		/// <summary>
		/// Cancels all tasks in the queue
		/// </summary>
		public void CancelAllTasks()
		{
			// Copied to a local because the service thread sets m_currentTask to null when the
			// task finishes.
			Task current = m_currentTask;
			int count = m_queue.Count + m_delay.Count + (current != null ? 1 : 0);
			// Emptied first, so that nothing queued starts once the running task returns.
			lock (m_queue)
				m_queue.Clear();
			lock (m_delay)
				m_delay.Clear();
			if(current != null)
				current.Cancel();
			// Busy-waits until the running task returns; Cancel only sets a flag, so a task that
			// never checks it blocks this call.
			while(m_currentTask != null)
				Thread.Sleep(100);
			// Stopping the thread before clearing keeps it from dequeuing while the queue is
			// emptied; re-enabling starts a fresh thread.
			this.Enabled = false;
			lock (m_queue)
				m_queue.Clear();
			this.Enabled = true;
			Cancel?.Invoke(this, new CancelEventArgs(count + " task(s) were cancelled."));
		}

		#endregion

		#region _Thread

		/// <summary>
		/// The _Thread method is used internally to service the task queue.
		/// </summary>
		private void _Thread()
		{
			while (m_enabled)
			{
				// move the delayed tasks that are due to the queue; other threads add and clear
				// under the same locks
				lock (m_delay)
				{
					IEnumerator delayed = m_delay.GetEnumerator();
					while (delayed.MoveNext())
					{
						DelayTask dt = (DelayTask) delayed.Current;
						DateTime now = DateTime.Now;
						if(dt.m_datetime <= now)
						{
							m_delay.Remove(dt);
							lock (m_queue)
								m_queue.Enqueue(dt.m_task);
							// Removing from an ArrayList invalidates its enumerator, so iteration
							// restarts from the first entry after each move.
							delayed = m_delay.GetEnumerator();
						}
					}
				}

				// if there are tasks waiting, service them
				while (m_queue.Count > 0)
				{
					// CancelAllTasks may have emptied the queue since it was counted
					lock (m_queue)
						m_currentTask = m_queue.Count > 0 ? (Task) m_queue.Dequeue() : null;
					if (m_currentTask == null)
						break;
					Begin?.Invoke(this, new TaskEventArgs(m_currentTask));
					Status?.Invoke(this, new StatusEventArgs(m_currentTask.ToString(), 0, true));

					// Manager handlers are attached for this run and detached after it, so a task
					// that is requeued, like TaskSetConfig, reports each event once.
					m_currentTask.OnProgress += Progress;
					m_currentTask.OnStatus += new StatusEventHandler(OnStatus);

					try
					{
						m_currentTask.Run();
					}
					catch(Exception e)
					{
						// Any exception from Run is kept on the task and marks its device Offline
						// instead of stopping the thread.
						m_currentTask.m_exception = e;
						if(m_currentTask.Device != null)
                        {
							m_currentTask.Device.m_onlineStatus = OnlineStatus.Offline;
							m_currentTask.Device.m_exception = e;
						}
					}

					m_currentTask.OnProgress -= Progress;
					m_currentTask.OnStatus -= new StatusEventHandler(OnStatus);

					// A cancelled task raises neither the cleared status nor Complete.
					if (!m_currentTask.m_cancel)
					{
						Status?.Invoke(this, null);
						Complete?.Invoke(this, new TaskEventArgs(m_currentTask));
					}

					m_currentTask = null;
				}

				// Pending delayed tasks are reported with status icon 8 while the thread idles.
				if(m_delay.Count > 0)
					Status?.Invoke(this, new StatusEventArgs("Waiting for reboot...", 8, false));

				// give up time to other thread
				Thread.Sleep(50);
			}
			// Reached only when m_enabled becomes false without Abort; Abort unwinds the thread
			// before this line.
			m_thread = null;
		}

		#endregion

		#region OnProgress

		/// <summary>
		/// Forwards the progress of a task to the Progress event.
		/// </summary>
		/// <param name="obj">The object generating the event.</param>
		/// <param name="args">A container for the event data.</param>
		private void OnProgress(object obj, ProgressEventArgs args)
		{
			Progress?.Invoke(obj, args);
		}

		#endregion

		#region OnStatus

		/// <summary>
		/// Forwards the status of a task to the Status event, prefixed with the task description.
		/// </summary>
		/// <param name="obj">The task generating the event.</param>
		/// <param name="args">A container for the event data.</param>
		private void OnStatus(object obj, StatusEventArgs args)
		{
			Task task = (Task) obj;
			if (Status != null)
			{
				bool determinate = true;
				// Progress of -1 is treated as indeterminate for the status display.
				if (task.Progress == -1)
					determinate = false;
				StatusEventArgs status = new StatusEventArgs(task.ToString() + ": " + args.Status, task.IconIndex, determinate);
				Status(obj, status);
			}
		}

		#endregion

		#endregion

		#region Events

		#region Status

		/// <summary>
		/// The Status event occurs whenever a task changes from one task to another.  This
		/// event can be used to update the status text on a GUI.  The Busy and Status
		/// properties can be examined for reference.
		/// </summary>
		public event StatusEventHandler Status;

		#endregion

		#region Progress

		/// <summary>
		/// The Progress event occurs when a task has new progress to report.  The Progress
		/// property can be examined for the current value.
		/// </summary>
		public event ProgressEventHandler Progress;

		#endregion

		#region Complete

		/// <summary>
		/// The Complete event occurs when a task completes.
		/// </summary>
		public event TaskEventHandler Complete;

		#endregion

		#region Begin

		/// <summary>
		/// The Begin event occurs when the task begins executing.
		/// </summary>
		public event TaskEventHandler Begin;

		#endregion

		#region Post

		/// <summary>
		/// The Post event occurs when a task is posted to the task manager.
		/// </summary>
		public event TaskEventHandler Post;

		#endregion

		#region Abort

		/// <summary>
		/// The Abort event occurs when the task aborts executing.
		/// </summary>
		public event TaskEventHandler Abort;

		#endregion

		#region Cancel

		/// <summary>
		/// The Cancel event occurs when CancelAllTasks has cancelled the tasks.
		/// </summary>
		public event CancelEventHandler Cancel;

		#endregion

		#endregion

		#region Properties

		#region Busy

		/// <summary>
		/// The Busy property returns true while tasks wait in the queue; CurrentTaskRunning tells
		/// whether one is running.
		/// </summary>
		public bool Busy
		{
			get
			{
				// Counts only queued tasks; the running task has already been dequeued, so this is
				// false while the last task runs.
				if (m_queue.Count > 0)
					return true;
				else
					return false;
			}
		}

        #endregion

		/// <summary>
		/// True while the service thread runs a task.
		/// </summary>
		public bool CurrentTaskRunning
		{
			get { return m_currentTask != null; }
		}

		#region State

		/// <summary>
		/// Gets or sets the state of the service thread.  Setting this property to true causes
		/// the service thread to be enabled.  Setting this property to false causes the service
		/// thread to be terminated.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return m_enabled;
			}
			set
			{
				// state is being set to enabled?
				m_enabled = value;
				// Field is set before the thread starts, because the loop exits at once while it
				// is false.
				if (m_enabled)
				{
					if (m_thread == null)
					{
						// start the timer thread
						m_thread = new Thread(new ThreadStart(this._Thread));
						m_thread.Start();
					}
				}
				else
				{
					if (m_thread != null)
					{
						// stop the timer thread
						m_thread.Abort();
						m_thread = null;
					}
				}
			}
		}

		#endregion
		#endregion
	}

	#endregion

	#region DelayTask Class

	/// <summary>
	/// The DelayTask class is used to delay the execution of a task.
	/// </summary>
	public class DelayTask
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// 
		/// <param name="task">
		/// The task object to execute.
		/// </param>
		/// 
		/// <param name="seconds">
		/// The task object to execute after a delay of this many seconds.
		/// </param>
		/// 
		public DelayTask(Task task, int seconds)
		{
			m_task = task;
			// Due time uses local time, so a clock change shifts when the task runs.
			m_datetime = DateTime.Now;
			m_datetime = m_datetime.AddSeconds(seconds);
		}

		#endregion
		#region Members

		internal Task        m_task      = null;
		internal DateTime    m_datetime;

		#endregion
	}

	#endregion

	#region Task Class

	/// <summary>
	/// The Task class provides a base for all tasks.
	/// </summary>
	public class Task
	{
		#region Constructors

		/// <summary>
		/// Construtor
		/// </summary>
		public Task()
		{
			m_exception = null;
			m_device = null;
			m_cancel = false;
		}

		#endregion

		#region Methods

		/// <summary>
		/// The Cancel method cancels the execution of the task.
		/// </summary>
		public virtual void Cancel()
		{
			// Clearing the event handlers silences further status and progress reports from this
			// task.
			OnStatus = null;
			OnProgress = null;
			m_cancel = true;
		}

		/// <summary>
		/// The Run method executes the task.  This method must be overridden
		/// in a derived class.
		/// </summary>
		public virtual void Run() {}

		/// <summary>
		/// The OnExternalProgress method should be called by derived classes to wrap the OnProgress
		/// event.
		/// </summary>
		/// 
		/// <param name="obj">
		/// The object passed to the event handler.
		/// </param>
		/// 
		/// <param name="args">
		/// A container for the event data.
		/// </param>
		protected void OnExternalProgress(object obj, ProgressEventArgs args)
		{
			OnProgress?.Invoke(obj, args);
		}

		#endregion

		#region Events

		/// <summary>
		/// The OnProgress event occurs when the task has new progress to report.  The Progress
		/// property can be examined for reference.
		/// </summary>
        public virtual event ProgressEventHandler OnProgress;

		/// <summary>
		/// The OnStatus event occurs when the task has new status to report.  The Status
		/// property can be examined for reference.
		/// </summary>
		public virtual event StatusEventHandler OnStatus;

		#endregion

		#region Properties

		/// <summary>
		/// The Status property contains the status text of the task.
		/// </summary>
		public virtual string Status
		{
			get { return null; }
		}

		/// <summary>
		/// The Progress property contains the progress value of the task. The value
		/// varies from 0 to 100 representing 0% to 100%.  A value of -1 indicates
		/// indeterminate progress.
		/// </summary>
		public virtual int Progress
		{
			get
			{
				// -1 means indeterminate; derived tasks return 0 to 100.
				return -1;
			}
		}

		/// <summary>
		/// Gets the icon index of the task object for use with an icon list.
		/// </summary>
		public virtual int IconIndex
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Gets the exception that occured while executing the task.
		/// </summary>
		public System.Exception Exception
		{
			get{ return m_exception; }
        }

		/// <summary>
		/// Gets the Device associated with the task.
		/// </summary>
		public Device Device
		{
			get
			{
				return m_device;
			}
		}

		#endregion

		#region Members

		internal System.Exception m_exception;
		internal Device           m_device;
		internal bool             m_cancel;

		#endregion
	}

	#endregion

	#region TaskGroup Class

	/// <summary>
	/// The TaskGroup class groups multiple task objects to be executed in the order added.
	/// This class is useful for creating lists.
	/// </summary>
	public class TaskGroup : Task
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">The arbitrary name of the group.</param>
		/// <param name="tasks">The array of task objects in the group.</param>
		/// This method constructs the TaskGroup object.
		public TaskGroup(string name, Task[] tasks)
		{
			m_name = name;
			m_tasks = tasks;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns the arbitrary name of the task group object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return m_name;
		}

		/// <summary>
		/// The Run method executes all the tasks in the group in the order
		/// they are defined in the task array.
		/// </summary>
		public override void Run()
		{
			m_step = 0;

			// Null entries are skipped but still count as a step toward progress.
			while (m_step < m_tasks.Length)
			{
				if(m_tasks[m_step] != null)
				{
					m_tasks[m_step].Run();
				}
				OnProgress?.Invoke(this, new ProgressEventArgs(m_step, m_tasks.Length));
				m_step += 1;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// The Progress property returns the total progress of the task group.
		/// </summary>
		public override int Progress
		{
			get
			{
				// For 3 tasks after step 2 this is 66; an empty array divides by zero.
				return (100 * m_step) / m_tasks.Length;
			}
		}

		/// <summary>
		/// Gets reference to the task array.
		/// </summary>
		public Task[] Tasks
		{
			get
			{
				return m_tasks;
			}
		}

		public override event ProgressEventHandler OnProgress;
        #endregion

        #region Members

        string       m_name;
		Task[]       m_tasks;
		int          m_step;
        #endregion
    }

    #endregion

    #region TaskWait Class

    /// <summary>
    /// The TaskWait class will wait a specified amount of time before returning.
    /// This task is usually added to the task manager with a delay time.
    /// </summary>
    public class TaskWait : Task
	{
		#region Constructors

		/// <summary>
		/// Construtor
		/// </summary>
		/// <param name="seconds">The number of seconds to wait.</param>
		public TaskWait(int seconds)
		{
			m_seconds = seconds;
		}

		#endregion

		#region Methods

		/// <summary>
		/// The Run method executes the delay task.
		/// </summary>
		public override void Run()
		{
			// Sleeps in 100 ms slices, so 5 seconds gives 50 progress reports.
			for(int i=0; i<m_seconds*10; i++)
			{
				Thread.Sleep(100);
				OnProgress?.Invoke(this, new ProgressEventArgs(i, m_seconds * 10));
			}
		}

		#endregion
		#region Overidden Methods

		/// <summary>
		/// Returns a string that describes this task object.
		/// </summary>
		/// <returns>"Restart Device"</returns>
		public override string ToString()
		{
			return "Restart Device";
		}

		#endregion

		#region Overidden Properties

		public override event ProgressEventHandler OnProgress;
		#endregion

		#region Members

		int m_seconds;

		#endregion
    }

    #endregion

    #region TaskAdd Class

    /// <summary>
    /// The TaskAdd class adds a device to the device list.
    /// </summary>
    public class TaskAdd : Task
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="finder">A reference to the object finder.</param>
		/// <param name="ipaddr">The IP address of the device to add.</param>
		/// This method constructs the TaskAdd object.
		public TaskAdd( DeviceFinder finder, IPAddress ipaddr )
		{
			m_finder   = finder;
			m_ipaddr   = ipaddr;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns a string that describes this task object.
		/// </summary>
		/// <returns></returns>
		/// Returns text in the form of "Adding 127.0.0.1".
		public override string ToString()
		{
			return "Adding " + m_ipaddr.ToString();
		}

		/// <summary>
		/// Doesn't work.  Do not use.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public override bool Equals(Object other)
		{
			// Always returning true makes List or Queue searches match any object;
			// TaskManager.AddTask compares by reference and is unaffected.
			return true;
		}

		/// <summary>
		/// Doesn't work.  Do not use.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Executes the task.
		/// </summary>
		public override void Run()
		{
			m_result = m_finder.FindDevice( m_ipaddr );
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the IP Address of the device being added.
		/// </summary>
		public IPAddress Address
		{
			get { return m_ipaddr; }
		}

		/// <summary>
		/// Gets an reference to the new device or null if the device was not found at that IP Address
		/// </summary>
		public Device SearchResult
		{
			get { return m_result; }
		}

		#endregion

		#region Members

		DeviceFinder m_finder;
		IPAddress    m_ipaddr;
		Device m_result;
		#endregion
	}

    #endregion

    #region TaskSearch Class

    /// <summary>
    /// The TaskSearch class adds all local devices to the device list.
    /// </summary>
    public class TaskSearch : Task
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="finder">DeviceFinder object.</param>
		/// <param name="addNew">Whether devices not yet listed are added to the list.</param>
		/// This methods constructs the TaskSearch object.
		public TaskSearch( DeviceFinder finder, bool addNew )
		{
			m_finder   = finder;
			m_addNew   = addNew;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns a string that describes this task object.
		/// </summary>
		/// <returns>"Searching"</returns>
		public override string ToString()
		{
			return "Searching";
		}

		/// <summary>
		/// Doesn't work.  Do not use.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public override bool Equals(Object other)
		{
			return true;
		}

		/// <summary>
		/// Doesn't work.  Do not use.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Executes the task object.
		/// </summary>
		public override void Run()
		{
			m_results = m_finder.FindLocalDevices();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets an array of devices discovered by the search operation or null if no devices are found.
		/// </summary>
		public Device[] SearchResults
		{
			get{ return m_results; }
		}

		/// <summary>
		/// Gets whether devices not yet listed are added to the list.
		/// </summary>
		public bool AddNew
		{
			get{ return m_addNew; }
		}

		#endregion

		#region Members

		DeviceFinder m_finder;
		Device[]  m_results;
		bool      m_addNew;
		#endregion
    }

	#endregion

	#region TaskGetConfig Class

	/// <summary>
	/// The TaskGetConfig class reads the configuration from a device and stores it in the device object.
	/// </summary>
	public class TaskGetConfig : Task
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="device">A device object.</param>
		/// This method creates the TaskGetConfig object.
		public TaskGetConfig(Device device)
		{
			m_device = device;
			device.OnlineStatus = OnlineStatus.Busy;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns a string that describes this task object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "Getting configuration";
		}
		/// <summary>
		/// Executes the task object.
		/// </summary>
		public override void Run()
		{
			m_device.GetConfiguration();
		}

		#endregion

		#region Overidden Properties

		/// <summary>
		/// Gets the icon index for the object.
		/// </summary>
		public override int IconIndex
		{
			get
			{
				return 2;
			}
		}

		#endregion
	}

	#endregion

	#region TaskSetConfig Class

	/// <summary>
	/// The TaskSetConfig class updates the configuration of the device object to the hardware.
	/// </summary>
	public class TaskSetConfig : Task
	{
		#region Constructors

        /// <summary>
		/// Constructor
		/// </summary>
		/// <param name="device">A device object to update.</param>
		/// <param name="manager">A reference to the TaskManager object.</param>
		/// This method constructs a TaskSetConfig object.
		public TaskSetConfig(Device device, TaskManager manager)
		{
			m_manager = manager;
			m_device = device;
			m_device.OnlineStatus = OnlineStatus.Busy;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns a string that describes this task object.
		/// </summary>
		/// <returns></returns>
        public override string ToString()
		{
			return "Getting configuration";
		}

		/// <summary>
		/// Executes the task object.
		/// </summary>
		public override void Run()
		{
			// A nonzero result is also used as the delay in seconds before this same task runs
			// again.
			int status = m_device.SetConfiguration();
			if(status == 0)
			{
				m_device.m_modified = false;
				Task getConfig = new TaskGetConfig(m_device);
				// A fresh read after writing keeps the device object in step with the hardware.
				m_manager.AddTask(getConfig);
			}
			else
			{
				// ok to restart
				m_manager.AddTask(this, status);
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the icon index for the object.
		/// </summary>
		public override int IconIndex
		{
			get
			{
				return 3;
			}
		}
		#endregion
		#region Members

		TaskManager m_manager;
		#endregion
    }

	#endregion

	#region TaskUpgrade Class

	/// <summary>
	/// The TaskUpgrade class updates the firmware and or the web pages on the device.
	/// </summary>
	public class TaskUpgrade : Task
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="manager">A reference to the TaskManager.</param>
		/// <param name="device">The CobOS device objest.</param>
		/// <param name="configuration">The COB configuration objest that contains the firmware object.</param>
		public TaskUpgrade(TaskManager manager, Lormerio.Platforms.CobOS.Device device, Lormerio.Platforms.CobOS.Configuration configuration)
		{
			m_manager = manager;
			m_device = device;
			m_configuration = configuration;
			m_device.OnlineStatus = OnlineStatus.Busy;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns a string that describes this task object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "Upgrading";
		}

		/// <summary>
		/// The Run method executes the task.
		/// </summary>
		public override void Run()
		{
			((CobOS.Device) m_device).UpgradeFiles(m_configuration);
			// A firmware upgrade gets 10 seconds before the configuration is read again; otherwise
			// the read is queued at once.
			if (m_configuration.Firmware != null)
			{
				Task getConfig = new TaskGetConfig(m_device);
				m_manager.AddTask(getConfig, 10);
			}
			else
			{
				Task getConfig = new TaskGetConfig(m_device);
				m_manager.AddTask(getConfig);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the icon index for the object.
		/// </summary>
		public override int IconIndex
		{
			get
			{
				return 5;
			}
		}

		#endregion

        #region Members

        TaskManager m_manager;
		Lormerio.Platforms.CobOS.Configuration m_configuration;
		#endregion
    }

    #endregion

    #region TaskSetPartition Class

    /// <summary>
    /// The TaskSetPartition class updates a single partition on the device.
    /// </summary>
    public class TaskSetPartition : Task
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="device">The device to update.</param>
		/// <param name="partition">The partition name to update.</param>
		/// <param name="data">The data to write to the partition.</param>
		/// <param name="description">The description of what the partition update does.</param>
		public TaskSetPartition(Device device, string partition, byte[] data, string description)
		{
			m_description = description;
			m_partition   = partition;
			m_data        = data;
			m_device      = device;
			m_device.OnlineStatus = OnlineStatus.Busy;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns a string that describes this task object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return m_description;
		}

		/// <summary>
		/// Executes the task object.
		/// </summary>
		public override void Run()
		{
			Stream stream = new MemoryStream(m_data);

			DeviceFinder finder = m_device.m_finder;
			// The finder's progress reaches this task only while it transfers.
			finder.Progress += new ProgressEventHandler (this.OnExternalProgress);
			try
			{
				finder.PutFile(m_device.Address, m_partition, stream);
			}
			finally
			{
				finder.Progress -= new ProgressEventHandler (this.OnExternalProgress);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the icon index for the object.
		/// </summary>
		public override int IconIndex
		{
			get
			{
				return 5;
			}
		}
		#endregion

		#region Members

		string m_description;
		string m_partition;
		byte[] m_data;

		#endregion
    }

	#endregion

	#region TaskAssign Class

	/// <summary>
	/// The TaskAssign class assigns an IP Address to a device using the hardware address.
	/// </summary>
	public class TaskAssign : Task
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="finder">A reference to the DeviceFinder object.</param>
		/// <param name="hardwareAddress">Hardware address of a disabled device without an IP Address.</param>
		/// <param name="ipAddress">The IP Address to assign to the device.</param>
		/// This method constructs a TaskAssign object.
		public TaskAssign(DeviceFinder finder, string hardwareAddress, IPAddress ipAddress)
		{
			m_finder		  = finder;
			m_hardwareAddress = hardwareAddress;
			m_ipAddress       = ipAddress;
		}

		#endregion

		#region Methods

		/// <summary>
		/// returns a string that describes this task object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "Assigning IP Address at " + m_hardwareAddress + " to " + m_ipAddress.ToString();
		}

		/// <summary>
		/// Gets the icon index for the object.
		/// </summary>
		public override int IconIndex
		{
			get{ return 1; }
		}
		/// <summary>
		/// Gets the hardware address of the device to update.
		/// </summary>
		public string HardwareAddress
		{
			get{ return m_hardwareAddress; }
		}
		/// <summary>
		/// Gets the new IP Address to assign.
		/// </summary>
		public IPAddress IPAddress
		{
			get { return m_ipAddress; }
		}

		/// <summary>
		/// Executes the task object.
		/// </summary>
		public override void Run()
		{
			// The discovery port is used both to bind and as the broadcast target.
			System.Net.Sockets.Socket socket = m_finder.CreateSocket(DeviceFinder.Port);

			byte[] data = new byte[20];
			data[0] = 0;
			data[1] = 0;
			data[2] = 0;
			data[3] = 0xfc;
			data[4] = (byte)('I');
			data[5] = (byte)('P');
			data[6] = (byte)('-');
			data[7] = (byte)('S');
			data[8] = (byte)('E');
			data[9] = (byte)('T');
			data[10] = (byte)('U');
			data[11] = (byte)('P');
			data[12] = 0;
			data[13] = 0;
			// Takes the two hex pairs at positions 12 and 15, which suits a colon-separated
			// 17-character hardware address; a shorter string throws.
			data[14] = byte.Parse( m_hardwareAddress.Substring(12, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
			data[15] = byte.Parse( m_hardwareAddress.Substring(15, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
			// IPAddress.Address holds the first octet in its low byte, so octets are written in
			// network order.
			data[16] = (byte)(m_ipAddress.Address & 0xff);
			data[17] = (byte)((m_ipAddress.Address>>8) & 0xff);
			data[18] = (byte)((m_ipAddress.Address>>16) & 0xff);
			data[19] = (byte)((m_ipAddress.Address>>24) & 0xff);

			IPAddress broadcast = m_finder.GetBroadcastAddress();
			EndPoint endPoint = new IPEndPoint(broadcast, DeviceFinder.Port);
			socket.SendTo(data, endPoint);
		}

		#endregion
		#region Members
		DeviceFinder m_finder;
		string       m_hardwareAddress;
		IPAddress    m_ipAddress;
		#endregion
    }

	#endregion

	#region TaskRecover Class

	/// <summary>
	/// The TaskRecover class is used to recover a device using been bricked.
	/// </summary>
	public class TaskRecover : Task
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="serialPort">The number of the serial port used to recover the device.</param>
		/// <param name="storageType">The storage type to be recovered.</param>
		/// <param name="romFile">The filename to the ROM file containing the recover image.</param>
		/// <param name="baudRate">The baud rate of the device's boot loader.</param>
		/// <param name="model">The model being recovered.</param>
		/// This method constructs the TaskRecover object.
		public TaskRecover(int serialPort, StorageType storageType, string romFile, BaudRate baudRate, string model)
		{
			m_port = serialPort;
			m_romFile = romFile;
			m_storageType = storageType;
			m_baudRate = baudRate;
			m_model = model;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns a string that describes this task object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "Recovering Firmware (" + m_model + ")";
		}

		/// <summary>
		/// Executes the task object.
		/// </summary>
		public override void Run()
		{
			StreamConverter converter = new StreamConverter();
			converter.Progress   += (obj, args) => OnProgress?.Invoke(obj, args);
			converter.m_task = this;

			string path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
			Stream headerStream = new FileStream(path + "header.bin",   FileMode.Open,   FileAccess.Read);
			Stream romStream    = new FileStream(m_romFile, FileMode.Open, FileAccess.Read);
			// Header and ROM are joined in memory before the port opens, so missing files fail
			// without touching the device.
			Stream memoryStream = new MemoryStream();

			converter.Copy(memoryStream, headerStream);
			converter.Copy(memoryStream, romStream);

			SerialStream ser = new SerialStream(m_port);
			ser.BaudRate = m_baudRate;

			try
			{
				OnStatus?.Invoke(this, (new StatusEventArgs("Opening COM" + m_port + " port", 1, false)));

				OnStatus?.Invoke(this, (new StatusEventArgs("Waiting for the device to be reset or powered on...", 2, false)));
				byte letter = 0;
				// Repeats the prompt until the device answers 'G'; read failures are ignored, so
				// only cancelling ends a silent wait.
				while (letter != 'G')
				{
					if (m_cancel)
						return;

					ser.WriteString("!DL\n");
					try
					{
						letter = (byte) ser.ReadByte();
					}
					catch
					{
					}
				}

				if ((m_romFile.EndsWith(".sdb") || m_romFile.EndsWith(".SDB")))
				{
					// Copy above left the ROM stream at its end, so it is rewound before sending
					// it unchanged.
					romStream.Seek(0, SeekOrigin.Begin);
					OnStatus?.Invoke(this, (new StatusEventArgs("Transferring Serial Download Binary", 1, true)));
					converter.Copy(ser, romStream);
				}
				else
				{
					OnStatus?.Invoke(this, (new StatusEventArgs("Transferring Loader", 1, true)));
					Stream loaderStream = new FileStream(path + "dstloadrx.sdb",   FileMode.Open,   FileAccess.Read);
					converter.Copy(ser, loaderStream);
					loaderStream.Close();
					OnStatus?.Invoke(this, (new StatusEventArgs("Waiting for device command prompt", 1, false)));
					letter = 0;
					while (letter != '$')
					{
						if (m_cancel)
							return;

						ser.WriteString("\n");
						try
						{
							letter = (byte) ser.ReadByte();
						}
						catch
						{
						}
					}

					letter = 0;
					int index = 0;

					char[] versionReply = new char[256];
					ser.WriteString("vers\n");
					// Collects the version reply until at least 15 characters are stored; a read
					// that fails stores nothing, and characters past the 256th are not kept.
					while (letter != '$' || index < 15)
					{
						if (m_cancel)
							return;

						try
						{
							letter = (byte) ser.ReadByte();
						}
						catch
						{
							continue;
						}
						if (letter != '$' && index < versionReply.Length)
						{
							versionReply[index++] = (char) letter;
						}
					}
					while (letter != '$')
					{
						if (m_cancel)
							return;

						ser.WriteString("\n");
						try
						{
							letter = (byte) ser.ReadByte();
						}
						catch
						{
						}
					}

					OnStatus?.Invoke(this, (new StatusEventArgs("Downloading file to flash memory", 1, false)));
					letter = 0;
					while (letter != 'C')
					{
						if (m_cancel)
							return;

						// A storage type not listed sends no command and the loop waits only for
						// cancelling.
						switch (m_storageType)
						{
							case StorageType.SerialFlash :
								ser.WriteString("dlbinsf\n");
								break;
							case StorageType.ParallelFlash :
								ser.WriteString("dlbinpf+b\n");
								break;
						}
						try
						{
							letter = (byte) ser.ReadByte();
						}
						catch{}
					}
					OnStatus?.Invoke(this, (new StatusEventArgs("Transferring Firmware", 1, true)));
					// The image sent is the header followed by the ROM, not the ROM alone.
					converter.TransferXModem2K(ser, memoryStream);
					letter = 0;
					while (letter != '$')
					{
						if (m_cancel)
							return;

						ser.WriteString("\n");
						try
						{
							letter = (byte) ser.ReadByte();
						}
						catch{}
					}

					OnStatus?.Invoke(this, (new StatusEventArgs("Rebooting", 1, false)));
					ser.WriteString("reboot\n");
				}
			}
			finally
			{
				ser.Close();
				headerStream.Close();
				romStream.Close();
			}
        }

		#endregion

		#region Properties

		/// <summary>
		/// Gets the icon index for the object.
		/// </summary>
		public override int IconIndex
		{
			get
			{
				return 5;
			}
		}

		#endregion

		#region Overidden Events

		public override event ProgressEventHandler OnProgress;

		public override event StatusEventHandler OnStatus;

		#endregion

		#region Members

		int         m_port;
		string      m_romFile;
		StorageType m_storageType;
		BaudRate    m_baudRate;
		string      m_model;

		#endregion
	}

    #endregion

    #region StreamConverter Class

    /// <summary>
    /// /// The StreamConverter class is a utility to convert the firmware image stream and
    /// and to send streams serially to the device.
    /// </summary>
    public class StreamConverter
	{
		#region Constructors

		/// <summary>
		/// The Default Constructor.  This class doesn't require constructing.
		/// </summary>
		public StreamConverter()
		{
		}

		#endregion

		// The task whose cancelling ends a wait for the device's answer.
		internal Task m_task;

		#region Methods

		#region TransferXModem2K

		/// <summary>
		/// The TransferXModem2K method transfers the xmodem2k format data to the
		/// device through the serial port.
		/// </summary>
		/// <param name="target">The target stream.</param>
		/// <param name="source">The source stream.</param>
		public void TransferXModem2K(Stream target, Stream source)
		{
			byte packetID = 0;
			source.Position = 0;
			byte[] buffer;
			int count = 1024;
			byte response = 0;
			// A short read ends the loop after that packet is sent, so a source whose length is an
			// exact multiple of 1024 still sends one more packet holding only padding.
			while (count == 1024)
			{
				packetID++;
				// Each packet is 1029 bytes: marker, packet number, its complement, 1024 data
				// bytes and a two-byte CRC.
				buffer = new byte[1024 + 5];
				buffer.Initialize();
				// Buffer starts zeroed, so a short last block is padded with zeros and the CRC
				// below covers all 1024 bytes.
				buffer[0] = 2;
				buffer[1] = packetID;
				// Packet number wraps from 255 to 0; with packet 3 the complement byte is 252.
				buffer[2] = (byte)(255 - packetID);
				count = source.Read(buffer, 3, 1024);

				int crc = 0;
				short i;
				// CRC-16 with polynomial 0x1021 and initial value 0, taken most significant bit
				// first over the whole padded block; only the low 16 bits are sent.
				for (int j = 0; j < 1024; j++)
				{
					int b = buffer[3 + j];
					crc ^= b << 8;
					for (i = 0; i < 8; i++)
					{
						if ((crc & 32768) != 0)
							crc = ((crc << 1) ^ 0x1021);
						else
							crc = crc << 1;
					}
				}

				buffer[1027] = (byte)((crc >> 8) & 0xff);
				buffer[1028] = (byte)((crc >> 0) & 0xff);
				

				target.Write(buffer, 0, 1024 + 5);
				response = 0;
				// Waits with no timeout until the device answers 6; any other byte but the two
				// cases below is read again, so a silent device waits until the task is cancelled.
				while (response != 6)
				{
					if (m_task != null && m_task.m_cancel)
						return;
					try
					{
						response = (byte) target.ReadByte();
					}
					catch{}

                    switch (response)
                    {
						case (byte)'$':
	                        throw new Exception("The remote device cancelled the operation.  Packets were received out of sequence.");
						case 0x15:
	                        throw new Exception("The remote device cancelled the operation.  The CRC does not match.");
					}
                }
                Progress?.Invoke(this, new ProgressEventArgs((int)source.Position, (int)source.Length));
			}

			// Send an EOT
			target.WriteByte(4);
			response = 0;

			while (response != 6 && response != '$')
			{
				if (m_task != null && m_task.m_cancel)
					return;
				try
				{
					response = (byte) target.ReadByte();
				}
				catch{}
			}
		}

		#endregion

		#region Copy

		/// <summary>
		/// The copy method copies a stream from one source to a target.
		/// </summary>
		/// <param name="target">The target stream.</param>
		/// <param name="source">The source stream.</param>
		public void Copy(Stream target, Stream source)
		{
			int count = 256;
			byte[] buffer = new byte[256];
			// Stops on the first read shorter than 256 bytes, so a source that returns partial
			// reads before its end is copied only in part.
			while (count == 256)
			{
				count = source.Read(buffer, 0, 256);
				if (count > 0)
				{
					target.Write(buffer, 0, count);
                    // Position and Length are cast to int, so progress is only meaningful for
                    // sources under 2 GB.
                    Progress?.Invoke(this, new ProgressEventArgs((int)source.Position, (int)source.Length));
                }
			}
		}

		#endregion

		#region WriteHexLine

		/// <summary>
		/// Writes a line to the hex format.
		/// </summary>
		/// <param name="target">Target hex format stream.</param>
		/// <param name="offset">Byte offset to write the line.</param>
		/// <param name="recordType">The record to write.</param>
		/// <param name="data">The data to write.</param>
		private void WriteHexLine(Stream target, int offset, byte recordType, byte[] data)
		{
            target.WriteByte(58);
            // Record layout is ':' then byte count, 16-bit address, record type, data and
            // checksum, all in hex; offset must fit in four hex digits.
            string sLine = string.Format("{0:X2}{1:X4}{2:X2}", data.Length, offset, recordType);
			byte chksum = (byte)(data.Length);

			byte hiOffset = (byte)((offset >> 8) & 0xFF);
			byte loOffset = (byte)((offset >> 0) & 0xFF);

			chksum += hiOffset;
			chksum += loOffset;
			chksum += recordType;

            for (int i = 0; i < data.Length; i++)
            {
				sLine += string.Format("{0:X2}", data[i]);
				chksum += data[i];
			}
			// Checksum is the two's complement of the byte sum, so all bytes of the line add to
			// zero mod 256; for sum 0x2A the checksum is 0xD6, and a sum of 0 gives 0x00 through
			// byte truncation.
			sLine += string.Format("{0:X2}", (byte) (256 - chksum));
			sLine += "\r\n";
            for (int i = 0; i < sLine.Length; i++)
				target.WriteByte((byte) sLine[i]);
		}

		#endregion

		#region WriteHexLineELAR

		/// <summary>
		/// Writes a ELAR record to the hex format stream.
		/// </summary>
		/// <param name="target">Target hex format stream.</param>
		/// <param name="segment">The upper 16 address bits to write.</param>
		private void WriteHexLineELAR(Stream target, int segment)
		{
			byte[] rec = new byte[2];

			// Type 4 record carrying the upper 16 address bits, segment, high byte first.
			rec[0] = (byte) (segment >> 8);
			rec[1] = (byte) (segment >> 0);
			WriteHexLine(target, 0, 4 ,rec);
		}

		#endregion
		#region BinToHex

		/// <summary>
		/// Writes a binary stream to a hex format stream.
		/// </summary>
		/// <param name="target">The target (destination) hex format stream.</param>
		/// <param name="source">The source (origin) binary stream.</param>
		/// <param name="offset">The offset to begin writing to the destination steam.</param>
		public void BinToHex(Stream target, Stream source, int offset)
		{
			int segment = 0x0000;
			// offset is only added to the first segment; later segments start at 0.
			int address = offset;
			source.Position = 0;
			int count = 0x20;

			// Lines hold 32 bytes; a trailing block shorter than 0x20 bytes is written as a
			// shorter line and ends the loop.
			while(count == 0x20)
			{
				WriteHexLineELAR(target, segment);
				while (count == 0x20 && address < 65536)
				{
					byte[] line = new byte[0x20];
					count = source.Read(line, 0, 0x20);
					if (count > 0)
					{
						Array.Resize(ref line, count);
						WriteHexLine(target, address, 0x00, line);
						address = address + line.Length;
					}
                }
				// After 64 KB of data the address restarts at 0 and the next pass writes a new
				// extended record with segment increased by one.
				if (address >= 65536)
				{
					address = 0;
					segment += 1;
				}
			}
		}

		#endregion

		#endregion
        #region Events

        #region Progress

        /// <summary>
        /// The Progress event occurs when a task has new progress to report.  The Progress
        /// property can be examined for the current value.
        /// </summary>
        public event ProgressEventHandler Progress;

        #endregion

        #endregion
    }

    #endregion
}

namespace Lormerio.Platforms
{
	// Tasks of the Gordian upgrade and ping sequences that the program's completion handler
	// recognises; nothing in this version creates them.
	public class TaskSetGordianAuthenticate : TaskSetConfig
	{
		public TaskSetGordianAuthenticate(Device device, TaskManager manager) : base(device, manager) { }
	}

	public class TaskSetGordianWaitForReboot : TaskSetConfig
	{
		public TaskSetGordianWaitForReboot(Device device, TaskManager manager) : base(device, manager) { }
	}

	public class TaskSetGordianUpgradeFirmware : TaskSetConfig
	{
		public TaskSetGordianUpgradeFirmware(Device device, TaskManager manager) : base(device, manager) { }
	}

	public class TaskSetGordianWaitForNewBoot : TaskSetConfig
	{
		public TaskSetGordianWaitForNewBoot(Device device, TaskManager manager) : base(device, manager) { }
	}

	public class TaskAssignGordian : TaskAssign
	{
		public TaskAssignGordian(DeviceFinder finder, string hardwareAddress, System.Net.IPAddress ipAddress)
			: base(finder, hardwareAddress, ipAddress) { }
	}

	public class TaskPrePing : Task
	{
	}

	public class TaskPing : Task
	{
	}
}
