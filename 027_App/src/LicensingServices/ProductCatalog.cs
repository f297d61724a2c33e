using Devart.Shell;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace LicensingServices
{
  /// <summary>
  /// List of product descriptions read from a JSON array. Instances come only from LoadFromFile.
  /// </summary>
  internal class ProductCatalog
  {
    private IEnumerable<IProductInfo> products;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProductCatalog" /> class.
    /// </summary>
    protected ProductCatalog()
    {
    }

    /// <summary>
    /// Gets the products.
    /// </summary>
    /// <returns>
    /// The products.
    /// </returns>
    public IEnumerable<IProductInfo> GetProducts()
    {
      return this.products;
    }

    /// <summary>
    /// Sets the products.
    /// </summary>
    private void SetProducts(IEnumerable<IProductInfo> value)
    {
      this.products = value;
    }

    /// <summary>
    /// Loads the specified file name.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <returns></returns>
    public static ProductCatalog LoadFromFile(string fileName)
    {
      ProductCatalog productCatalog = new ProductCatalog();
      Exception ex = null;
      try
      {
        // Each array element maps onto ProductRecord by property name: Name, SiteCode, Version and
        // Edition. Keys that match nothing are ignored.
        List<ProductCatalog.ProductRecord> products = JsonConvert.DeserializeObject<List<ProductCatalog.ProductRecord>>(File.ReadAllText(fileName));
        productCatalog.SetProducts(products);
      }
      catch(Exception ex2)
      {
        ex = ex2;
      }
      // The exception is only recorded so the method can fall through to one null return.
      if(ex != null)
      {
        return null;
      }
      return productCatalog;
    }

    /// <summary>
    /// Product record
    /// </summary>
    private class ProductRecord : IProductInfo
    {
      private Version version;

      private string name;

      private string siteCode;

      private string versionText;

      private string edition;

      /// <summary>
      /// Gets or sets the name.
      /// </summary>
      /// <value>
      /// The name.
      /// </value>
      public string Name
      {
        get
        {
          return this.name;
        }
        set
        {
          this.name = value;
        }
      }

      /// <summary>
      /// Gets or sets the site code.
      /// </summary>
      /// <value>
      /// The site code.
      /// </value>
      public string SiteCode
      {
        get
        {
          return this.siteCode;
        }
        set
        {
          this.siteCode = value;
        }
      }

      /// <summary>
      /// Gets or sets the version.
      /// </summary>
      /// <value>
      /// The version.
      /// </value>
      public string Version
      {
        get
        {
          return this.versionText;
        }
        set
        {
          this.versionText = value;
        }
      }

      /// <summary>
      /// Gets or sets the edition.
      /// </summary>
      /// <value>
      /// The edition.
      /// </value>
      public string Edition
      {
        get
        {
          return this.edition;
        }
        set
        {
          this.edition = value;
        }
      }

      public BuildType BuildType
      {
        get
        {
          return BuildType.Release;
        }
      }

      public Icon Icon
      {
        get
        {
          return null;
        }
      }

      /// <summary>
      /// Parsed lazily on first read and then cached. Null or empty text gives null. Text like
      /// "1.2" gives Version 1.2, while text that is not a version throws on every read until it
      /// parses.
      /// </summary>
      Version IProductInfo.Version
      {
        get
        {
          if(this.version == null && !string.IsNullOrEmpty(this.Version))
          {
            this.version = new Version(this.Version);
          }
          return this.version;
        }
      }

      /// <summary>
      /// Gets the specified information.
      /// </summary>
      /// <param name="type">The type.</param>
      /// <returns></returns>
      public string GetString(ProductInfoString type)
      {
        if(type == ProductInfoString.Manufacturer)
        {
          return "Fabrikam";
        }
        if(type == ProductInfoString.NameID)
        {
          return this.Name;
        }
        if(type == ProductInfoString.ProductName)
        {
          return this.Name;
        }
        if(type == ProductInfoString.PublicVersion)
        {
          return this.SiteCode;
        }
        if(type != ProductInfoString.Edition)
        {
          return string.Empty;
        }
        return this.Edition;
      }

      public Image GetImage(ProductImage imageType)
      {
        return null;
      }

      public Image GetImage(ProductImage imageType, double dpiX, double dpiY)
      {
        return null;
      }

      public ProductRecord()
      {
      }
    }
  }
}
