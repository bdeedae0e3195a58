/*
 * Tags a debug message as an API request, an API response, an object or an exception; None is
 * zero.
 */
using MiriVan.Models;
using Newtonsoft.Json;
using System;

namespace MiriVan.Services
{
    public enum DebugMessageType
    {
        None = 0,
        API_Request = 1,
        API_Response = 2,
        Object = 3,
        Exception = 4
    }
}
