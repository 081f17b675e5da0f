using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Lormerio.Tests
{
	// Test helper: answers the program's modal windows so that no dialog hangs a test. Message
	// boxes are recorded and closed with MessageAnswer; any other modal form is handed to
	// Answer, which fills it in and presses its buttons.
	static class Ui
	{
		public static List<string> Messages = new List<string>();
		public static Action<Form> Answer;
		public static Func<string, DialogResult> MessageAnswer;
		static System.Windows.Forms.Timer s_timer;
		static Dictionary<Form, DateTime> s_answered = new Dictionary<Form, DateTime>();
		static List<Form> s_tries = new List<Form>();

		public static void Start()
		{
			Messages.Clear();
			Answer = null;
			MessageAnswer = text => DialogResult.OK;
			if (s_timer != null)
				return;
			s_timer = new System.Windows.Forms.Timer { Interval = 50 };
			s_timer.Tick += Tick;
			s_timer.Start();
		}

		static void Tick(object sender, EventArgs e)
		{
			// Only the newest modal form is answered: the ones below it wait for it to close.
			foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).Reverse().Take(1).ToList())
			{
				DateTime last;
				if (s_answered.TryGetValue(form, out last) && (DateTime.Now - last).TotalMilliseconds < 500)
					continue;
				s_answered[form] = DateTime.Now;
				if (form.GetType().Name == "MessageBoxForm")
				{
					string text = (string)Get<object>(form, "msgbox_text");
					lock (Messages)
						Messages.Add(text);
					form.BeginInvoke((Action)(() => form.DialogResult = MessageAnswer(text)));
				}
				else if (Answer != null && s_tries.Count(f => f == form) < 3)
				{
					// A form that is still open after three answers is cancelled, so that a
					// refusal the test did not expect fails the test instead of hanging it.
					Form f = form;
					s_tries.Add(form);
					form.BeginInvoke((Action)(() =>
					{
						try
						{
							Answer(f);
						}
						catch (Exception x)
						{
							lock (Messages)
								Messages.Add("answer failed: " + x);
							f.DialogResult = DialogResult.Cancel;
						}
					}));
				}
				else
				{
					form.BeginInvoke((Action)(() => form.DialogResult = DialogResult.Cancel));
				}
				return;
			}
		}

		public static bool Pump(Func<bool> until, int milliseconds = 10000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (!until() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return until();
		}

		public static void Pump(int milliseconds)
		{
			Pump(() => false, milliseconds);
		}

		public static bool SawMessage(string part, int milliseconds = 10000)
		{
			return Pump(() => { lock (Messages) return Messages.Any(m => m != null && m.Contains(part)); }, milliseconds);
		}

		static FieldInfo Field(Type type, string name)
		{
			for (; type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				if (field != null)
					return field;
			}
			throw new MissingFieldException(name);
		}

		public static T Get<T>(object target, string name)
		{
			return (T)Field(target.GetType(), name).GetValue(target);
		}

		public static void Set(object target, string name, object value)
		{
			Field(target.GetType(), name).SetValue(target, value);
		}

		public static object Call(object target, string name, params object[] args)
		{
			MethodInfo method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		// Closes the sockets a finder keeps open, so that the next test's finder gets the replies.
		public static void Close(Lormerio.Platforms.DeviceFinder finder)
		{
			foreach (object socket in Get<System.Collections.Hashtable>(finder, "m_sockets").Keys)
				(socket as System.Net.Sockets.Socket)?.Close();
		}

		// Presses the named button of a form.
		public static void Click(Form form, string button)
		{
			Get<Button>(form, button).PerformClick();
		}
	}
}
