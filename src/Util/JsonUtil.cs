/*
 * Turns JSON text into T with a new JavaScriptSerializer on each call; invalid JSON throws.
 */
using System;
using System.Web.Script.Serialization;

namespace Elmetro.Di.FileUpload.Api.Util
{
    public static class JsonUtil
    {
        public static T DeserializeJS<T>(String json)
        {
            return new JavaScriptSerializer().Deserialize<T>(json);
        }
    }
}
