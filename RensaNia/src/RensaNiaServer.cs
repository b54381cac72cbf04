/*
 * Holds one shared object that decides once, when it is created, whether the program runs in test
 * mode. TestAddress then uses that flag to send a URL's path and query to another base address.
 */
using System;
using System.Linq;
using System.IO;

namespace RensaNia
{
    public class RensaNiaServer
    {
        private static RensaNiaServer _instance;
        public static RensaNiaServer Instance()
        {
            // The object is created on the first call, and every later call returns that same
            // object.
            return _instance == null ? (_instance = new RensaNiaServer()) : _instance;
        }

        public bool IsTest { set;get;}
        private RensaNiaServer()
        {
            IsTestEnviroment();
        }
        private void IsTestEnviroment()
        {
            // If anything here throws, IsTest keeps its default of false.
            try
            {
                // "-notest" must be checked first, because it also contains "-test".
                if (Environment.CommandLine.Contains("-notest"))
                {
                    IsTest = false;
                }
                else if(Environment.CommandLine.Contains("-test"))
                {
                    IsTest = true;
                }
                else
                {
                    var file = Path.Combine(Environment.CurrentDirectory, "ZenterixTestConfig.ini");
                    IsTest = File.Exists(file) ? true : false;
                }
            }
            catch (System.Exception){}
        }

        /// <summary>In test mode, url's path and query on testBase (the stand-in server on this machine); otherwise url itself.</summary>
        public string TestAddress(string url, string testBase)
        {
            return IsTest ? new Uri(new Uri(testBase), new Uri(url).PathAndQuery).ToString() : url;
        }
    }
}
