using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// ContentFieldModel
    /// </summary>
    public class ContentFieldModel : Anonymous4
    {
    }

}
