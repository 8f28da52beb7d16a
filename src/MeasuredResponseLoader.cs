/*
 * Reads a tab-separated measured speaker response file once at startup and parses each usable row
 * into frequency, magnitude, phase and time lists. If the file is absent, nothing happens.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public class MeasuredResponseLoader : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        string path = "Assets/Speaker Responses/Tallafen SMAART/Tallafen R4 P-1.txt";

        List<float> freqs_meas = new List<float>();

        //Magnitude only in curent design
        //Using phase and time info is desirable, and could help with replication system design
        List<float> phase = new List<float>();
        List<float> mag = new List<float>();
        List<float> time = new List<float>();

        // if file exists
        if (File.Exists(path))
        {
            //Read entire text file
            string[] fileContent = File.ReadAllLines(path);

            // Parsing starts at index 2, so the file's first two lines are treated as a header.
            for (int line = 2; line < fileContent.Length; line++) //skip first 2 lines
            {
                // Rows containing an asterisk are skipped without any warning.
                bool containsStar = (fileContent[line].Contains('*')); //flag faulty lines

                if (!containsStar) {
                    //Parse text data
                    string[] entries = fileContent[line].Split('\t');
                    // Rows with any other column count are logged and skipped. A row with four
                    // columns that are not numeric makes float.Parse throw, which ends the loop.
                    // The logged line number is the zero-based array index.
                    if (entries.Length == 4) //should always be 4 entries, other wise we have reached en edf of file
                    {
                        freqs_meas.Add(float.Parse(entries[0]));
                        mag.Add(float.Parse(entries[1]));
                        phase.Add(float.Parse(entries[2]));
                        time.Add(float.Parse(entries[3]));
                    }
                    else //helpful for ease of setup
                    {
                        Debug.LogWarning($"Error in line {line}, has {entries.Length} characters: {fileContent[line]}");
                    }
                }
            }
        }
    }
}
