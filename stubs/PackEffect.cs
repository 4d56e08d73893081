// Stand-in for MonoGame's effect compiler, which needs Wine and cannot run on these machines.
// This MSBuild task packs a hand-written GLSL pixel shader into an effect .xnb that
// Content.Load<Effect> reads: the MGFX layout (version 10, OpenGL profile) that MonoGame's Effect
// class reads, with one pass that keeps SpriteBatch's vertex shader, inside an XNB whose type
// reader is EffectReader. The parameters are float scalars or vectors stored in the shader's
// ps_uniforms_vec4 array, one vec4 each, in the order given.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;

public class PackEffect : Task
{
    [Required] public string Shader { get; set; }
    [Required] public string Output { get; set; }
    // name:columns pairs, e.g. "radius:1;center:2"
    [Required] public string Parameters { get; set; }

    public override bool Execute()
    {
        byte[] glsl = File.ReadAllBytes(Shader);
        string[] parameters = Parameters.Split(';');
        var mgfx = new MemoryStream();
        var w = new BinaryWriter(mgfx);
        w.Write(Encoding.ASCII.GetBytes("MGFX"));
        w.Write((byte)10); // format version
        w.Write((byte)0); // OpenGL profile
        w.Write(BitConverter.ToInt32(SHA256.Create().ComputeHash(glsl), 0)); // effect cache key

        w.Write(1); // one constant buffer
        w.Write("ps_uniforms_vec4");
        w.Write((short)(16 * parameters.Length));
        w.Write(parameters.Length);
        for (int i = 0; i < parameters.Length; i++)
        {
            w.Write(i); // parameter index
            w.Write((ushort)(16 * i)); // byte offset
        }

        w.Write(1); // one shader
        w.Write(false); // pixel shader
        w.Write(glsl.Length);
        w.Write(glsl);
        w.Write((byte)0); // no samplers: ps_s0 stays on texture unit 0
        w.Write((byte)1); // uses constant buffer 0
        w.Write((byte)0);
        w.Write((byte)0); // no vertex attributes

        w.Write(parameters.Length);
        foreach (string parameter in parameters)
        {
            string[] parts = parameter.Split(':');
            int columns = int.Parse(parts[1]);
            w.Write((byte)(columns == 1 ? 0 : 1)); // Scalar or Vector
            w.Write((byte)3); // Single
            w.Write(parts[0]);
            w.Write(""); // semantic
            w.Write(0); // annotations
            w.Write((byte)1); // rows
            w.Write((byte)columns);
            w.Write(0); // elements
            w.Write(0); // struct members
            for (int c = 0; c < columns; c++)
            {
                w.Write(0f);
            }
        }

        w.Write(1); // one technique
        w.Write("Technique1");
        w.Write(0);
        w.Write(1); // one pass
        w.Write("Pass1");
        w.Write(0);
        w.Write(-1); // keep the vertex shader already set
        w.Write(0); // pixel shader 0
        w.Write(false); // no blend, depth or rasterizer state
        w.Write(false);
        w.Write(false);
        w.Write(Encoding.ASCII.GetBytes("MGFX"));
        w.Flush();

        var xnb = new MemoryStream();
        var x = new BinaryWriter(xnb);
        x.Write(Encoding.ASCII.GetBytes("XNBd")); // DesktopGL
        x.Write((byte)5); // XNB version
        x.Write((byte)0); // not compressed
        x.Write(0); // file size, filled in below
        x.Write((byte)1); // one type reader (7-bit encoded counts below 128 are one byte)
        x.Write("Microsoft.Xna.Framework.Content.EffectReader");
        x.Write(0);
        x.Write((byte)0); // no shared resources
        x.Write((byte)1); // the asset uses type reader 1
        x.Write((int)mgfx.Length);
        x.Write(mgfx.ToArray());
        x.Seek(6, SeekOrigin.Begin);
        x.Write((int)xnb.Length);
        Directory.CreateDirectory(Path.GetDirectoryName(Output));
        File.WriteAllBytes(Output, xnb.ToArray());
        return true;
    }
}
