using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wall font of the intro text: one glyph for each character that the intro's words use.
/// </summary>
public class AlphabetContainer : MonoBehaviour
{
    public Dictionary<string, MazeCharacter> Alphabet;

    // Filled in Awake so the glyphs are there before any word is written.
    void Awake()
    {
        // Each row string gives one glyph row, one character per grid column: '|' is the
        // square's left edge, '-' its top edge, '+' both and ' ' neither. The last column is
        // the gap before the next glyph, and its left edges close the glyph's right side.
        Alphabet = new Dictionary<string, MazeCharacter>();
        Alphabet.Add("A", new MazeCharacter("+-|", "| |", "+-|", "| |", "   "));
        Alphabet.Add("C", new MazeCharacter("+- ", "|  ", "|  ", "|  ", "-- "));
        Alphabet.Add("D", new MazeCharacter("+| ", "|-|", "| |", "|+ ", "-  "));
        Alphabet.Add("E", new MazeCharacter("+- ", "|  ", "+- ", "|  ", "-- "));
        Alphabet.Add("F", new MazeCharacter("+- ", "|  ", "+- ", "|  ", "   "));
        Alphabet.Add("G", new MazeCharacter("+- ", "|  ", "|-|", "| |", "-- "));
        Alphabet.Add("H", new MazeCharacter("| |", "| |", "+-|", "| |", "   "));
        Alphabet.Add("I", new MazeCharacter("-+ ", " | ", " | ", " | ", "-- "));
        Alphabet.Add("K", new MazeCharacter("| |", "|| ", "+| ", "| |", "   "));
        Alphabet.Add("L", new MazeCharacter("|  ", "|  ", "|  ", "|  ", "-- "));
        Alphabet.Add("M", new MazeCharacter("+++|", "||||", "|  |", "|  |", "    "));
        Alphabet.Add("N", new MazeCharacter("+||", "|-|", "| |", "| |", "   "));
        Alphabet.Add("O", new MazeCharacter("+-|", "| |", "| |", "| |", "-- "));
        Alphabet.Add("P", new MazeCharacter("+-|", "| |", "+- ", "|  ", "   "));
        Alphabet.Add("Q", new MazeCharacter("+-|", "| |", "| |", "|+|", "-- "));
        Alphabet.Add("R", new MazeCharacter("+-|", "| |", "++ ", "| |", "   "));
        Alphabet.Add("S", new MazeCharacter("+- ", "|  ", "--|", "  |", "-- "));
        Alphabet.Add("T", new MazeCharacter("-+ ", " | ", " | ", " | ", "   "));
        Alphabet.Add("U", new MazeCharacter("| |", "| |", "| |", "| |", "-- "));
        Alphabet.Add("V", new MazeCharacter("| |", "| |", "-+ ", " | ", "   "));
        Alphabet.Add("W", new MazeCharacter("|  |", "|  |", "||||", "||||", "--- "));
        Alphabet.Add("2", new MazeCharacter("--|", "  |", "+- ", "|  ", "-- "));
        Alphabet.Add("3", new MazeCharacter("--|", "  |", "--|", "  |", "-- "));
        // '.' is a narrow blank, used as the space between words.
        Alphabet.Add(".", new MazeCharacter("  ", "  ", "  ", "  ", "  "));
        Alphabet.Add("'", new MazeCharacter("| ", "  ", "  ", "  ", "  "));
        Alphabet.Add(":", new MazeCharacter("  ", "+|", "- ", "+|", "- "));
        Alphabet.Add("=", new MazeCharacter("   ", "-- ", "   ", "-- ", "   "));
    }
}

/// <summary>
/// One glyph: five rows of wall flags indexed [row, column], width columns wide including the gap
/// after it.
/// </summary>
public class MazeCharacter
{
    public int width;
    public bool[,] horizontalWalls;
    public bool[,] verticalWalls;

    public MazeCharacter(params string[] rows)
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
