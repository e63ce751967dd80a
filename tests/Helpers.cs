// AB45MSUMReport imports this namespace; its one class, LongOperation, is WPF and stays out of the
// tests.
namespace ReflectionStudio.Core.Helpers
{
}
