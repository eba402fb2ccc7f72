/*
 * Form block of the report, with empty names and the newsletter flag off.
 */
using System;

namespace QuavoRo
{
    public class RGForm
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
        public Boolean newsletter { get; set; }
        public RGForm()
        {
            firstName = "";
            lastName = "";
            newsletter = false;
        }
    }
}
