/*
 * Signature for handlers of events that carry a FlapEventArgs payload.
 */
namespace Cynovo.NOscar
{
public delegate void FlapEventHandler(object sender, FlapEventArgs e);
}
