/*
 * Top-level Raygun payload: a UTC occurrence time plus the Details built from the exception. Both
 * constructors stamp the current time, and the event-args form unwraps ExceptionObject first.
 */
using Newtonsoft.Json;
using System;

namespace QuavoRo
{
    public class RaygunRestBody
    {
        public string occurredOn { get; set; }
        public Details details { get; set; }

        public RaygunRestBody(UnhandledExceptionEventArgs e)
        {
            Exception ex = e.ExceptionObject as Exception;
            // T and Z are copied literally, and Z matches because UtcNow is used; the ':' in the
            // pattern becomes the current culture's time separator.
            this.occurredOn = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
            this.details = new Details(ex);

        }
        public RaygunRestBody(Exception e)
        {
            this.occurredOn = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
            this.details= new Details(e);
        }
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
