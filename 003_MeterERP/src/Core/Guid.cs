/*
 * Produces a new random GUID as 32 hex digits without hyphens.
 */
using System;

namespace MeterERP.Core
{
    public static class Guid
    {
        public static string NewGuid()
        {
            return System.Guid.NewGuid().ToString("N");
        }
    }
}
