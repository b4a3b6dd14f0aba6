/*
 * Names three property-bag kinds: queue, driver and user properties.
 */
namespace Microsoft.Samples.Printing.PrinterExtension
{
  internal enum PrintPropertyBagType { QueueProperties, DriverProperties, UserProperties };
}
