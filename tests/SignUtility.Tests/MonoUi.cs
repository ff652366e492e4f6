using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Mono's WindowsFormsSynchronizationContext posts every await continuation to one static control made on the
/// first UI thread of the process; each test's UI thread binds it to itself before it shows a form.
/// </summary>
static class MonoUi
{
    public static void Bind()
    {
        RuntimeHelpers.RunClassConstructor(typeof(WindowsFormsSynchronizationContext).TypeHandle);
        var control = new Control();
        _ = control.Handle;
        typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, control);
    }
}
