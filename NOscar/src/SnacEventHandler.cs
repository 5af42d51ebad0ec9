/*
 * Signature for SnacReceived handlers, which get the SNAC through SnacEventArgs.
 */
namespace Cynovo.NOscar
{
public delegate void SnacEventHandler(object sender, SnacEventArgs e);
}
