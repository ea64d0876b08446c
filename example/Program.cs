/*
 * Hosts the control in a form and drives it from the console. A background thread reads standard
 * input, sends each line to the UI thread, where reflection finds a public VlcControl method and
 * runs it, and prints the result or error. End of input closes the form, which ends
 * Application.Run.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MyCSharpActiveX;

// Plays the web page's part: each line of input, "Method arg1 arg2", calls the control.
static class Program
{
    [STAThread]
    static void Main()
    {
        var control = new VlcControl { Dock = DockStyle.Fill };
        var form = new Form();
        form.Controls.Add(control);
        // Reading starts only after the form is shown, so the control's window exists before any
        // call reaches it; the thread is a background thread so it never keeps the process alive.
        form.Shown += (sender, e) => new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // form.Invoke runs the call on the UI thread that owns the control and blocks the
                // reader until the result comes back.
                if (words.Length > 0)
                    Console.WriteLine(form.Invoke(new Func<object>(() => Call(control, words))));
            }
            form.Invoke(new Action(form.Close));
        }) { IsBackground = true }.Start();
        Application.Run(form);
    }

    static object Call(VlcControl control, string[] words)
    {
        // DeclaredOnly keeps inherited UserControl members out of reach.
        MethodInfo method = typeof(VlcControl).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        if (method == null)
            return "error: no method " + words[0];
        try
        {
            // For example, "SetVolume 37" converts "37" to int and prints ok. A missing argument
            // throws here and is printed as an error, extra words are ignored, and no argument can
            // contain a space.
            object[] args = method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType)).ToArray();
            object result = method.Invoke(control, args);
            return method.ReturnType == typeof(void) ? "ok" : result;
        }
        catch (Exception ex)
        {
            // Method.Invoke wraps the method's own exception in a TargetInvocationException, so
            // the inner message is the one printed.
            return "error: " + (ex.InnerException ?? ex).Message;
        }
    }
}
