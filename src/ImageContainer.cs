using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

/// <summary>
/// Pairs a Texture with a string id taken from the texture's name. If ImageManager.Instance already
/// holds a different texture under that id, a random number is appended until the id no longer
/// clashes.
/// </summary>
[Serializable]
public class ImageContainer {
    [SerializeField]
    public string id;
    public Texture image;
    static System.Random random = new System.Random ();

	public ImageContainer(Texture newImage) {
		// Needs ImageManager.Instance to be set; a null texture leaves id unset.
		if (newImage) {
			ImageManager im = ImageManager.Instance;
			id = newImage.name;
			while (im.images.Any (i => i.id == id && i.image != newImage))
				id = newImage.name + RandomID (long.MinValue, long.MaxValue, random);
		}
        image = newImage;
    }

	public ImageContainer(Texture newImage, string existingId) {
		this.image = newImage;
		id = existingId;
	}

	/// <summary>
	/// Fills 8 random bytes and reads them as a long, so the result can be any long value,
	/// including negatives; min and max are not applied.
	/// </summary>
	long RandomID (long min, long max, System.Random rand)
	{
		Byte[] buf = new Byte[8];
		rand.NextBytes(buf);
		long longRand = BitConverter.ToInt64(buf, 0);
		Debug.Log(longRand+" longrand");
		return longRand;
	}
}
