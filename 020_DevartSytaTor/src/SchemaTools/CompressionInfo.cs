using System;
using System.Xml;
using Ionic.Zip;
using Ionic.Zlib;

namespace Devart.SytaTor.SchemaTools;

/// <summary>
/// Represents the compression information.
/// </summary>
public class CompressionInfo {
	/// <summary>
	/// Initializes a new instance of the <see cref="CompressionInfo"/> class.
	/// </summary>
    public CompressionInfo()
        : this(false, "", CompressionLevel.Default, Ionic.Zip.EncryptionAlgorithm.None, string.Empty) {
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="CompressionInfo"/> class.
	/// </summary>
	/// <param name="compress">if set to <c>true</c> output will be compressed.</param>
	/// <param name="archiveComment">The ZIP archive comment.</param>
	/// <param name="level">Compression level.</param>
	/// <param name="encryption">Encryption algorithm if it is need.</param>
	/// <param name="password">The password.</param>
    public CompressionInfo(bool compress, string archiveComment, CompressionLevel level, Ionic.Zip.EncryptionAlgorithm encryption, string password) {
        // The default constructor gives no compression, an empty comment, the Default level, no
        // encryption and an empty password.
        Compress = compress;
        ArchiveComment = archiveComment;
        CompressionLevel = level;
        Encryption = encryption;
        Password = password;
    }

	/// <summary>
	/// Gets or sets a value indicating whether output will be compressed.
	/// </summary>
	/// <value><c>true</c> if output will be compressed; otherwise, <c>false</c>.</value>
	public bool Compress {
		get { return _compress; }
		set { _compress = value; }
	}
	private bool _compress;

	/// <summary>
	/// Gets or sets the ZIP archive comment.
	/// </summary>
	/// <value>The ZIP archive comment.</value>
    public string ArchiveComment {
        get { return _archiveComment; }
        set { _archiveComment = value; }
    }

    private string _archiveComment;

	/// <summary>
	/// Gets or sets the compression level.
	/// </summary>
	/// <value>The compression level.</value>
    public CompressionLevel CompressionLevel {
        get { return _compressionLevel; }
        set { _compressionLevel = value; }
    }

    private CompressionLevel _compressionLevel;

	/// <summary>
	/// Gets or sets the encryption algorithm.
	/// </summary>
	/// <value>The encryption algorithm.</value>
	public Ionic.Zip.EncryptionAlgorithm Encryption {
		get { return _encryption; }
		set { _encryption = value; }
	}
	private Ionic.Zip.EncryptionAlgorithm _encryption;

	/// <summary>
	/// Gets or sets the password.
	/// </summary>
	/// <value>The password.</value>
	public string Password {
		get { return _password; }
		set { _password = value; }
	}
	/// <summary>
	/// Password is never written by SaveToXml or read by LoadFromXml, so it does not persist in the
	/// template.
	/// </summary>
	private string _password;

	/// <summary>
	/// Saves as XML.
	/// </summary>
	/// <param name="writer">The writer.</param>
	public void SaveToXml (XmlWriter writer) {
		writer.WriteStartElement ("Compression");
		// When compression is off the element is written empty; loading an empty element keeps
		// Compress false.
		if (Compress) {
			writer.WriteStartElement("CompressLevel");
			writer.WriteString(CompressionLevel.ToString());
			writer.WriteEndElement();
			writer.WriteStartElement("CompressEncrypted");
			writer.WriteString(Encryption.ToString());
			writer.WriteEndElement();
			writer.WriteStartElement("CompressComment");
			// xml:space="preserve" keeps leading and trailing whitespace of the archive comment
			// through a round trip.
			writer.WriteAttributeString("xml", "space", null, "preserve");
			writer.WriteString(ArchiveComment);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Loads the xml.
	/// </summary>
    /// <param name="reader">The reader.</param>
	public void LoadFromXml(XmlReader reader) {
        // Resets first so values from an earlier load do not survive; Encryption is not reset
        // here.
        Compress = false;
        CompressionLevel = Ionic.Zlib.CompressionLevel.Default;
        ArchiveComment = "";
        while (true) {
            if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement) {
                switch (reader.Name) {
                    case "CompressLevel":
                        // The presence of CompressLevel alone turns compression on, since
                        // SaveToXml writes it only when Compress is true.
                        Compress = true;
                        reader.Read();
                        try {
                            // Unknown level names fall back to Default and do not fail the load.
                            CompressionLevel = (Ionic.Zlib.CompressionLevel)Enum.Parse(
                                typeof(Ionic.Zlib.CompressionLevel), reader.Value);
                        } catch (ArgumentException) {
                            CompressionLevel = Ionic.Zlib.CompressionLevel.Default;
                        }
                        break;
                    case "CompressComment":
                        reader.Read();
                        ArchiveComment = reader.Value;
                        break;
                    case "CompressEncrypted":
                        reader.Read();
                        try {
                            Encryption = (Ionic.Zip.EncryptionAlgorithm)Enum.Parse(
                                typeof(Ionic.Zip.EncryptionAlgorithm), reader.Value);
                        } catch (ArgumentException) {
                            Encryption = Ionic.Zip.EncryptionAlgorithm.None;
                        }
                        break;
                }
            } else
            if (reader.Name == "Compression" && (reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement)) {
                break;
            }
            if (!reader.Read())
                break;
        }
	}
}
