using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Writes an AudioClip as a 16-bit PCM wav file; each sample is multiplied by gain and kept within -1..1.
/// </summary>
public class SavWav {

	public bool Save(string filepath, AudioClip clip, float gain){
		if (!filepath.ToLower().EndsWith(".wav")) {
			filepath += ".wav";
		}
		Directory.CreateDirectory(Path.GetDirectoryName(filepath));

		float[] samples = new float[clip.samples * clip.channels];
		clip.GetData(samples, 0);

		using (BinaryWriter writer = new BinaryWriter(File.Create(filepath))) {
			int dataSize = samples.Length * 2;
			writer.Write(new char[] {'R','I','F','F'});
			writer.Write(36 + dataSize);
			writer.Write(new char[] {'W','A','V','E','f','m','t',' '});
			writer.Write(16);
			writer.Write((ushort)1);
			writer.Write((ushort)clip.channels);
			writer.Write(clip.frequency);
			writer.Write(clip.frequency * clip.channels * 2);
			writer.Write((ushort)(clip.channels * 2));
			writer.Write((ushort)16);
			writer.Write(new char[] {'d','a','t','a'});
			writer.Write(dataSize);
			for (int i = 0; i < samples.Length; i++) {
				writer.Write((short)(Math.Clamp(samples[i] * gain, -1f, 1f) * short.MaxValue));
			}
		}
		return true;
	}
}
