using System;

namespace Talnotor.Play
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.WriteLine("Talnotor");
        }
    }
}
