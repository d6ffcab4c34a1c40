using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Log("start");
    }
}
