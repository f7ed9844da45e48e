using System;
using System.Drawing;
using System.Text.RegularExpressions;
using Peldador.TransApplet80.VisualData_ColorCorrection;

// Corrects the colours of the image IN and saves the result to OUT.
class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.WriteLine("usage: Example.exe IN OUT");
            return 1;
        }
        VisualData_ColorCorrection correction = new VisualData_ColorCorrection();
        correction.setImage(new Bitmap(args[0]));
        Bitmap corrected = correction.getImage();
        corrected.Save(args[1]);
        Console.WriteLine(Regex.Replace(correction.message, @"\s*\n\s*", "\n").Trim());
        return 0;
    }
}
