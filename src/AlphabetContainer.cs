using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wall font of the intro text: one glyph for each character that the intro's words use.
/// </summary>
public class AlphabetContainer : MonoBehaviour
{
    public Dictionary<string, MC> Alphabet;

    // Filled in Awake so the glyphs are there before any word is written.
    void Awake()
    {
        // Each row string gives one glyph row, one character per grid column: '|' is the
        // square's left edge, '-' its top edge, '+' both and ' ' neither. The last column is
        // the gap before the next glyph, and its left edges close the glyph's right side.
        Alphabet = new Dictionary<string, MC>();
        Alphabet.Add("A", new MC("+-|", "| |", "+-|", "| |", "   "));
        Alphabet.Add("C", new MC("+- ", "|  ", "|  ", "|  ", "-- "));
        Alphabet.Add("D", new MC("+| ", "|-|", "| |", "|+ ", "-  "));
        Alphabet.Add("E", new MC("+- ", "|  ", "+- ", "|  ", "-- "));
        Alphabet.Add("F", new MC("+- ", "|  ", "+- ", "|  ", "   "));
        Alphabet.Add("G", new MC("+- ", "|  ", "|-|", "| |", "-- "));
        Alphabet.Add("H", new MC("| |", "| |", "+-|", "| |", "   "));
        Alphabet.Add("I", new MC("-+ ", " | ", " | ", " | ", "-- "));
        Alphabet.Add("K", new MC("| |", "|| ", "+| ", "| |", "   "));
        Alphabet.Add("L", new MC("|  ", "|  ", "|  ", "|  ", "-- "));
        Alphabet.Add("M", new MC("+++|", "||||", "|  |", "|  |", "    "));
        Alphabet.Add("N", new MC("+||", "|-|", "| |", "| |", "   "));
        Alphabet.Add("O", new MC("+-|", "| |", "| |", "| |", "-- "));
        Alphabet.Add("P", new MC("+-|", "| |", "+- ", "|  ", "   "));
        Alphabet.Add("Q", new MC("+-|", "| |", "| |", "|+|", "-- "));
        Alphabet.Add("R", new MC("+-|", "| |", "++ ", "| |", "   "));
        Alphabet.Add("S", new MC("+- ", "|  ", "--|", "  |", "-- "));
        Alphabet.Add("T", new MC("-+ ", " | ", " | ", " | ", "   "));
        Alphabet.Add("U", new MC("| |", "| |", "| |", "| |", "-- "));
        Alphabet.Add("V", new MC("| |", "| |", "-+ ", " | ", "   "));
        Alphabet.Add("W", new MC("|  |", "|  |", "||||", "||||", "--- "));
        Alphabet.Add("2", new MC("--|", "  |", "+- ", "|  ", "-- "));
        Alphabet.Add("3", new MC("--|", "  |", "--|", "  |", "-- "));
        // '.' is a narrow blank, used as the space between words.
        Alphabet.Add(".", new MC("  ", "  ", "  ", "  ", "  "));
        Alphabet.Add("'", new MC("| ", "  ", "  ", "  ", "  "));
        Alphabet.Add(":", new MC("  ", "+|", "- ", "+|", "- "));
        Alphabet.Add("=", new MC("   ", "-- ", "   ", "-- ", "   "));
    }
}

/// <summary>
/// One glyph: five rows of wall flags indexed [row, column], width columns wide including the gap
/// after it.
/// </summary>
public class MC
{
    public int width;
    public bool[,] horizontalWalls;
    public bool[,] verticalWalls;

    public MC(params string[] rows)
    {
        width = rows[0].Length;
        horizontalWalls = new bool[rows.Length, width];
        verticalWalls = new bool[rows.Length, width];
        for (int j = 0; j < rows.Length; j++)
        {
            for (int i = 0; i < width; i++)
            {
                horizontalWalls[j, i] = rows[j][i] == '-' || rows[j][i] == '+';
                verticalWalls[j, i] = rows[j][i] == '|' || rows[j][i] == '+';
            }
        }
    }
}
