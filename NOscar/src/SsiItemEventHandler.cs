/*
 * Signature for handlers of events that carry SsiItemEventArgs.
 */
namespace Cynovo.NOscar
{
public delegate void SsiItemEventHandler(object sender, SsiItemEventArgs e);
}
