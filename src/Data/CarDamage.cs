/*
 * Records one damage event on a car: its date, where on the car it is (an enum), a description,
 * and its pictures, linked by CarId.
 */
using SolveVel.BlazorApp.Data.Enums;
using System;
using System.Collections.Generic;

namespace SolveVel.BlazorApp.Data
{
    public class CarDamage
    {
        public int Id { get; set; }
        public DateTime OccurredDate { get; set; }
        public int CarId { get; set; }
        public CarDamageLocationType LocationType { get; set; }
        public string Description { get; set; }

        public virtual Car Car { get; set; }
        public virtual ICollection<CarDamagePicture> CarDamagePictures { get; set; }
    }
}
