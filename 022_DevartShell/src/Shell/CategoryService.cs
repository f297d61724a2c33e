/*
 * Keeps one category provider per container id, made on first request and kept until Unload, and
 * one image provider per container that is built on that container's category provider. The
 * service raises each provider's add, remove and change events again as its own, keeping the
 * original sender. A lookup by category id scans the providers and takes the first that knows the
 * category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.Shell.Common.Category;

namespace Devart.Shell
{
  /// <summary>
  /// The categories of each container (by its id) and their images; a container's provider is made when first
  /// asked for, and its category changes are raised again here.
  /// </summary>
  public sealed class CategoryService : ICategoryService
  {
    private readonly Dictionary<Guid, ICategoryProvider> providers = new Dictionary<Guid, ICategoryProvider>();
    private readonly Dictionary<Guid, CategoryImageProvider> imageProviders = new Dictionary<Guid, CategoryImageProvider>();

    public event EventHandler<EventArgs<ICategory>> CategoryAdded;

    public event EventHandler<EventArgs<ICategory>> CategoryRemoved;

    public event EventHandler<EventArgs<ICategory>> CategoryChanged;

    public ICategoryProvider GetCategoryProvider(Guid containerId)
    {
      // The handlers are wired only when the provider is made, so repeated calls never forward an
      // event twice.
      if (!providers.TryGetValue(containerId, out ICategoryProvider provider))
      {
        providers[containerId] = provider = new CategoryProvider();
        provider.CategoryAdded += (sender, e) => CategoryAdded?.Invoke(sender, e);
        provider.CategoryRemoved += (sender, e) => CategoryRemoved?.Invoke(sender, e);
        provider.CategoryChanged += (sender, e) => CategoryChanged?.Invoke(sender, e);
      }
      return provider;
    }

    public ICategoryImageProvider GetCategoryImageProvider(Guid containerId)
    {
      if (!imageProviders.TryGetValue(containerId, out CategoryImageProvider images))
        imageProviders[containerId] = images = new CategoryImageProvider(GetCategoryProvider(containerId));
      return images;
    }

    public ICategoryProvider GetCategoryProviderByCategory(Guid categoryId)
    {
      return providers.Values.FirstOrDefault(p => p.GetCategory(categoryId) != null);
    }

    public ICategoryImageProvider GetCategoryImageProviderByCategory(Guid categoryId)
    {
      // The Guid? cast makes FirstOrDefault return null, not Guid.Empty, when no container has the
      // category.
      Guid? containerId = providers.Where(p => p.Value.GetCategory(categoryId) != null).Select(p => (Guid?)p.Key).FirstOrDefault();
      return containerId == null ? null : GetCategoryImageProvider(containerId.Value);
    }

    public ICategory GetCategory(Guid categoryId) => GetCategoryProviderByCategory(categoryId)?.GetCategory(categoryId);

    public void Load()
    {
    }

    public void Unload()
    {
      // The image providers are disposed before both maps are cleared, so a call after Unload
      // builds fresh providers.
      foreach (CategoryImageProvider images in imageProviders.Values)
        images.Dispose();
      imageProviders.Clear();
      providers.Clear();
    }
  }
}
