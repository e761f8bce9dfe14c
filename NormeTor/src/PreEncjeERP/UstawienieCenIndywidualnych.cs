/*
 * Settings for individual prices of a product: the price kind, which starts as Cennik, a price
 * list symbol, and an optional discount and markup. SyncProdCenyRabat and SyncProdCenyNarzut are
 * public nullable fields, so null means no value was given. Both can be set at once, because
 * nothing here makes them exclusive.
 */
using System;

namespace NormeTor.PreEncjeERP
{
    public class UstawienieCenIndywidualnych
    {
        /// <summary>
        /// Rodzaj cen jakie chcemy sprzedawać w POSNET dla danego towaru ERP np. z cennika detalicznego albo ustwaić innego indywidualnie.
        /// </summary>
        public ERodzajCenIndywidualnych RodzajCenIndywidualnych { get; set; } = ERodzajCenIndywidualnych.Cennik;

        /// <summary>
        /// Jeżeli pole jest ustwaione na ERodzajCenIndywidualnych.Cennik, to ta zmienna określa symbol cennika w jakiego cenach sprzedajemy.
        /// </summary>
        public String SyncProdCenyCennik { get; set; }

        /// <summary>
        /// Jeżeli pole jest ustwaione na ERodzajCenIndywidualnych.Cennik, to ta zmienna określa rabat jaki zostanie wyliczony na podstawie ceny katalogowej w początkowej jednostce towaru.
        /// </summary>
        public Decimal? SyncProdCenyRabat;

        /// <summary>
        /// Jeżeli pole jest ustwaione na ERodzajCenIndywidualnych.Cennik, to ta zmienna określa narzut jaki zostanie wyliczony na podstawie ceny katalogowej w początkowej jednostce towaru.
        /// </summary>
        public Decimal? SyncProdCenyNarzut;
    }
}
