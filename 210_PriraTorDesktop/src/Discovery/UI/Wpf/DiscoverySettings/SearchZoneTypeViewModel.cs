/*
 * Models a search zone as percentages of the page and converts them to page coordinates for
 * drawing. The four percentage setters keep left at or below right and top at or below bottom by
 * pushing the opposite edge when a move would cross it. They then recompute the zone from the page
 * width or height last passed to UpdateZoneHorizontalCoords or UpdateZoneVerticalCoords. Until
 * those are called, the page size is zero, so every zone coordinate is zero. The factory yields
 * fourteen areas: two with zero bounds, eleven expand presets, and a custom area copied from the
 * given DiscoveryCustomSearchArea.
 */
using System;
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings;

internal sealed class SearchZoneTypeViewModel : ObservableObject
{
    public required string Name { get; init; }

    /// <summary>
    /// These four edges are percentages of the page; the push logic keeps pushed edges within 0 to
    /// 100.
    /// </summary>
    private decimal _searchLeft;
    private decimal _searchTop;
    private decimal _searchRight;
    private decimal _searchBottom;
    private double _pageWidth;
    private double _pageHeight;


    /// <summary>
    /// Derived page-unit values, written only by the private update methods.
    /// </summary>
    private double _zoneLeft;
    private double _zoneTop;
    private double _zoneWidth;
    private double _zoneHeight;

    public bool IsCustom { get; init; }

    public decimal SearchLeft
    {
        get => _searchLeft;
        set
        {
            // The push only happens when the left edge moves rightward onto or past the right
            // edge. Example: left 10 and right 40, setting left to 40 makes right 41. Setting left
            // to 100 caps right at 100, which leaves a zero width.
            if (value > _searchLeft && value >= _searchRight)
                SearchRight = Math.Min(100, value + 1);
            SetValueProperty(ref _searchLeft, value);
            UpdateZoneHorizontalCoords();
        }
    }

    public decimal SearchTop
    {
        get => _searchTop;
        set
        {
            // Mirrors SearchLeft vertically: moving the top down onto or past the bottom pushes
            // the bottom to top + 1, capped at 100.
            if (value > _searchTop && value >= _searchBottom)
                SearchBottom = Math.Min(100, value + 1);
            SetValueProperty(ref _searchTop, value);
            UpdateZoneVerticalCoords();
        }
    }

    public decimal SearchRight
    {
        get => _searchRight;
        set
        {
            // Moving the right edge leftward onto or past the left edge pushes left to value − 1,
            // not below 0. Example: left 30 and right 60, setting right to 30 makes left 29.
            if (value < _searchRight && value <= _searchLeft)
                SearchLeft = Math.Max(0, value - 1);
            SetValueProperty(ref _searchRight, value);
            UpdateZoneHorizontalCoords();
        }
    }

    public decimal SearchBottom
    {
        get => _searchBottom;
        set
        {
            // Mirrors SearchRight vertically, pushing the top to bottom − 1 with a floor of 0.
            if (value < _searchBottom && value <= _searchTop)
                SearchTop = Math.Max(0, value - 1);
            SetValueProperty(ref _searchBottom, value);
            UpdateZoneVerticalCoords();
        }
    }

    /// <summary>
    /// The Fixed and FixedRelative entries start in this state, because the factory sets none of
    /// their edges.
    /// </summary>
    public bool IsEmpty =>
        _searchLeft == 0 && _searchTop == 0 && _searchRight == 0 &&
        _searchBottom == 0;

    public DiscoveryAreas AreaType { get; init; }

    /// <summary>
    /// Stores the width so that later edge changes reuse it.
    /// </summary>
    public void UpdateZoneHorizontalCoords(double page_width)
    {
        _pageWidth = page_width;
        UpdateZoneHorizontalCoords();
    }

    private void UpdateZoneHorizontalCoords()
    {
        // Example: left 25 and right 75 on a page width of 800 give ZoneLeft 200 and ZoneWidth
        // 400. The percentage is divided in decimal and then converted to double.
        ZoneLeft = Convert.ToDouble(_searchLeft / 100m) * _pageWidth;
        ZoneWidth = Convert.ToDouble((_searchRight - _searchLeft) / 100m) * _pageWidth;
    }

    public void UpdateZoneVerticalCoords(double page_height)
    {
        _pageHeight = page_height;
        UpdateZoneVerticalCoords();
    }

    private void UpdateZoneVerticalCoords()
    {
        ZoneTop = Convert.ToDouble(_searchTop / 100m) * _pageHeight;
        ZoneHeight = Convert.ToDouble((_searchBottom - _searchTop) / 100m) * _pageHeight;
    }

    public double ZoneLeft
    {
        get => _zoneLeft;
        private set => SetValueProperty(ref _zoneLeft, value);
    }

    public double ZoneTop
    {
        get => _zoneTop;
        private set => SetValueProperty(ref _zoneTop, value);
    }

    public double ZoneWidth
    {
        get => _zoneWidth;
        private set => SetValueProperty(ref _zoneWidth, value);
    }

    public double ZoneHeight
    {
        get => _zoneHeight;
        private set => SetValueProperty(ref _zoneHeight, value);
    }
}

internal static class SearchZoneTypeViewModelsFactory
{
    /// <summary>
    /// Object initializers run the property setters in the order written, so the push rules apply
    /// while each preset is built.
    /// </summary>
    public static IEnumerable<SearchZoneTypeViewModel> CreateAll(DiscoveryCustomSearchArea
        custom_search_area)
    {
        yield return new SearchZoneTypeViewModel
        {
            Name = "Fixed",
            AreaType = DiscoveryAreas.Fixed
        };

        yield return new SearchZoneTypeViewModel
        {
            Name = "Fixed Relative to Corner",
            AreaType = DiscoveryAreas.FixedRelative
        };

        yield return new SearchZoneTypeViewModel
        {
            Name = "Expand To Whole Page",
            AreaType = DiscoveryAreas.ExpandFull,
            SearchRight = 100,
            SearchBottom = 100
        };

        yield return new SearchZoneTypeViewModel
        {
            Name = "Expand To Top 1/3 of Page",
            AreaType = DiscoveryAreas.ExpandTop33,
            SearchRight = 100,
            SearchBottom = 33.3m
        };

        // Trace: SearchTop = 33.3 while the bottom is still 0 pushes the bottom to 34.3.
        // SearchBottom = 66.6 then overwrites it, ending at top 33.3 and bottom 66.6.
        yield return new SearchZoneTypeViewModel
        {
            Name = "Expand To Middle 1/3 of Page",
            AreaType = DiscoveryAreas.ExpandMiddle33,
            SearchRight = 100,
            SearchTop = 33.3m,
            SearchBottom = 66.6m
        };

        yield return new SearchZoneTypeViewModel
        {
            Name = "Expand To Bottom 1/3 of Page",
            AreaType = DiscoveryAreas.ExpandBottom33,
            SearchRight = 100,
            SearchTop = 66.6m,
            SearchBottom = 100
        };

        yield return new SearchZoneTypeViewModel
        {
            Name = "Expand To Top 1/2 of Page",
            AreaType = DiscoveryAreas.ExpandTop50,
            SearchRight = 100,
            SearchBottom = 50
        };

        yield return new SearchZoneTypeViewModel
        {
            Name = "Expand To Middle 1/2 of Page",
            AreaType = DiscoveryAreas.ExpandMiddle50,
            SearchRight = 100,
            SearchTop = 25,
            SearchBottom = 75
        };

        yield return new SearchZoneTypeViewModel
        {
            Name = "Expand To Bottom 1/2 of Page",
            AreaType = DiscoveryAreas.ExpandBottom50,
            SearchRight = 100,
            SearchTop = 50,
            SearchBottom = 100
        };

        yield return new SearchZoneTypeViewModel
        {
            Name = "Expand To Top Left 1/4 of Page",
            AreaType = DiscoveryAreas.ExpandTopLeft25,
            SearchRight = 50,
            SearchBottom = 50
        };

        yield return new SearchZoneTypeViewModel
        {
            Name = "Expand To Top Right 1/4 of Page",
            AreaType = DiscoveryAreas.ExpandTopRight25,
            SearchLeft = 50,
            SearchRight = 100,
            SearchBottom = 50
        };

        yield return new SearchZoneTypeViewModel
        {
            Name = "Expand To Bottom Left 1/4 of Page",
            AreaType = DiscoveryAreas.ExpandBottomLeft25,
            SearchRight = 50,
            SearchTop = 50,
            SearchBottom = 100
        };

        yield return new SearchZoneTypeViewModel
        {
            Name = "Expand To Bottom Right 1/4 of Page",
            AreaType = DiscoveryAreas.ExpandBottomRight25,
            SearchLeft = 50,
            SearchRight = 100,
            SearchTop = 50,
            SearchBottom = 100
        };

        // The custom edges pass through the push rules in left, top, right, bottom order. For
        // example, Left 50 with Right 40 ends as left 39 and right 40. This is the only entry with
        // IsCustom set.
        yield return new SearchZoneTypeViewModel
        {
            Name = "Expand To Custom Area",
            AreaType = DiscoveryAreas.Custom,
            SearchLeft = custom_search_area.Left,
            SearchTop = custom_search_area.Top,
            SearchRight = custom_search_area.Right,
            SearchBottom = custom_search_area.Bottom,
            IsCustom = true
        };
    }
}
