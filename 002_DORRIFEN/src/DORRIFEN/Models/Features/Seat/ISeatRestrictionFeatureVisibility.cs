/*
 * Internal WPF Visibility settings for individual seat restriction fields. Each member can be
 * Visible, Hidden or Collapsed, and only Collapsed frees the layout space.
 */
using System.Windows;

namespace DORRIFEN.Models.Features.Seat
{
    internal interface ISeatRestrictionFeatureVisibility
    {
        Visibility StartILevel { get; set; }
        Visibility IgnoreInILevel { get; set; }
        Visibility MemorySeatingRestriction { get; set; }
        Visibility MemorySeatingRestrictionType { get; set; }
        Visibility MemoryPosition { get; set; }
        Visibility UnreliableAngleConditionVisibility { get; set; }
        Visibility DriveConditionVisibility { get; set; }
        Visibility DriveRestrictionAccelLimitVisibility { get; set; }
        Visibility DriveRestrictionDeccelLimitVisibility { get; set; }
    }
}
