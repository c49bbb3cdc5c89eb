/*
 * Lists three serial interface kinds; the leading underscore is needed because identifiers cannot
 * start with digits.
 */
namespace MeterERP.Core
{
    public enum CommInterfaceType   { _232, _485, _TTL }
}
