using Elmetro.Di.FileUpload.Api.Enum;
using System.Collections.Generic;

namespace Elmetro.Di.FileUpload.Api.Model.Common
{
    /// <summary>
    /// The server's answer: its result and the data it hands back.
    /// </summary>
    public class Response<T>
    {
        public HResultEnum Result { get; set; }

        public List<T> Data { get; set; }
    }
}
