/*
 * Singleton registry of ImageContainer entries keyed by string id. Init_ImageManager registers the
 * first instance and keeps it across scene loads. Lookups map an id to a texture or container, and
 * a texture back to its id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using System.Text.RegularExpressions;

public class ImageManager : MonoBehaviour {

    public static ImageManager Instance;
    public List<ImageContainer> images = new List<ImageContainer>();
    public Dictionary<string, List<ImageContainer>> imageLists = new Dictionary<string, List<ImageContainer>>();

    Regex regex;

    public void Init_ImageManager() {
        
        // Lazily matches the shortest run of spaces, word characters or hyphens that is followed
        // by a dot, so "photo.png" yields "photo".
        regex = new Regex(@"[ \w-]+?(?=\.)");
       
        if (Instance)
            Destroy(this);
        else {
            Instance = this;
            DontDestroyOnLoad(this);
        }
	}

    void Update() {
        
    }

    public Texture FindImage(string imageID) {
		IEnumerable<ImageContainer> imgEnum = images.Where (ic => ic.id == imageID);
		ImageContainer found = null;
		// Returns the first container with the id, or null when none matches.
		if (imgEnum.Count () > 0)
			found = imgEnum.ToArray()[0];
		return found != null ? found.image : null;
	}

    public ImageContainer FindImageContainer(string imageID) {
        // List.Find returns null when no container has this id.
        return images.Find(i => i.id == imageID);
    }

	public string GetID(Texture image) {
		// First throws when the texture is not registered.
		return images.Where(ic => ic.image == image).First().id;
	}

    public void UploadImageList() {
    }
}
