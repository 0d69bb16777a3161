/* Stand-in for SheetMetalFlatten_v7, the maker's native unfolder, which can't be had: planar faces
 * joined along shared edges are laid flat one across another, each shared edge a bend. It grants no
 * licence. What it hands out stays valid until the next call. */
#include <math.h>
#include <stdio.h>
#include <stdlib.h>

typedef struct { double a[2], b[2], w[2], ba, theta; int up; } Bend;

static void **kept;
static int nkept;

static void *keep(size_t size)
{
    kept = realloc(kept, (nkept + 1) * sizeof(void *));
    return kept[nkept++] = calloc(1, size);
}

static double dot(const double *p, const double *q, int n)
{
    double s = 0;
    for (int i = 0; i < n; i++)
        s += p[i] * q[i];
    return s;
}

static void cross(const double *p, const double *q, double *r)
{
    for (int i = 0; i < 3; i++)
        r[i] = p[(i + 1) % 3] * q[(i + 2) % 3] - p[(i + 2) % 3] * q[(i + 1) % 3];
}

/* r = unit(p - q) */
static void direction(const double *p, const double *q, double *r, int n)
{
    for (int i = 0; i < n; i++)
        r[i] = p[i] - q[i];
    double l = sqrt(dot(r, r, n));
    for (int i = 0; i < n; i++)
        r[i] /= l;
}

static int same(const double *p, const double *q, int n)
{
    double d[3];
    for (int i = 0; i < n; i++)
        d[i] = p[i] - q[i];
    return dot(d, d, n) < 1e-12;
}

/* r = p + t * w, in the flat */
static void along(const double *p, const double *w, double t, double *r)
{
    r[0] = p[0] + t * w[0];
    r[1] = p[1] + t * w[1];
}

static void copy2(double *r, const double *p)
{
    along(p, p, 0, r);
}

/* the n points of a face to the flat: p goes to A2 + dot(p - A, e) * E2 + (dot(p - A, w) + ba) * W2 */
static void lay(const double *pts, int n, const double *A, const double *e, const double *w,
    const double *A2, const double *E2, const double *W2, double ba, double *flat)
{
    for (int m = 0; m < n; m++) {
        double d[3];
        for (int t = 0; t < 3; t++)
            d[t] = pts[3 * m + t] - A[t];
        along(A2, E2, dot(d, e, 3), flat + 2 * m);
        along(flat + 2 * m, W2, dot(d, w, 3) + ba, flat + 2 * m);
    }
}

/* point k of a curve [pointCount, x, y, z ...]; z stays 0 */
static double *at(double *crv, int k)
{
    return crv + 1 + 3 * k;
}

/* a bend's edge moved t along its W2 */
static double *line(const Bend *bd, double t)
{
    double *crv = keep(7 * sizeof(double));
    crv[0] = 2;
    along(bd->a, bd->w, t, at(crv, 0));
    along(bd->b, bd->w, t, at(crv, 1));
    return crv;
}

void SUnrollMain_gh(const double *brep, double kfactor, int show_bendingLine, int show_fold_line,
    int show_bending_dir, int flip_bending_dir, int *is_licensed, double ***curves, int *no_crvs,
    double **text_locX, double **text_locY, char ***bendingDirStr, int *arr_length)
{
    while (nkept > 0)
        free(kept[--nkept]);
    int nf = (int)brep[1], nlaid = 1, nb = 0, ns = 0, total = 0;
    const double **pts = keep(nf * sizeof *pts), *p = brep + 2;
    int *np = keep(nf * sizeof(int)), *order = keep(nf * sizeof(int));
    double **flat = keep(nf * sizeof *flat), (*up)[3] = keep(nf * sizeof *up);
    char **cut = keep(nf * sizeof *cut);
    Bend *bends = keep(nf * sizeof(Bend));
    for (int f = 0; f < nf; p += 1 + 3 * np[f++]) {
        np[f] = (int)p[0];
        pts[f] = p + 1;
        cut[f] = keep(np[f]);
        total += np[f];
    }
    *is_licensed = 0;
    *no_crvs = *arr_length = 0;
    if (nf == 0)
        return;

    /* Face 0: origin its first point, x along its first side, its Newell normal up. */
    double ex[3], ey[3], zero[3] = {0, 0, 0}, x2[2] = {1, 0}, y2[2] = {0, 1};
    for (int i = 0; i < np[0]; i++) {
        const double *v = pts[0] + 3 * i, *u = pts[0] + 3 * ((i + 1) % np[0]);
        for (int t = 0; t < 3; t++)
            up[0][t] += (v[(t + 1) % 3] - u[(t + 1) % 3]) * (v[(t + 2) % 3] + u[(t + 2) % 3]);
    }
    direction(up[0], zero, up[0], 3);
    direction(pts[0] + 3, pts[0], ex, 3);
    cross(up[0], ex, ey);
    lay(pts[0], np[0], pts[0], ex, ey, zero, x2, y2, 0, flat[0] = keep(2 * np[0] * sizeof(double)));

    /* Breadth first: each unlaid face sharing an edge A-B with a laid face is laid across it. */
    for (int k = 0; k < nlaid; k++) {
        int f = order[k];
        for (int i = 0; i < np[f]; i++) {
            int i1 = (i + 1) % np[f];
            const double *A = pts[f] + 3 * i, *B = pts[f] + 3 * i1;
            for (int g = 0, j = 0; g < nf; g++, j = 0) {
                for (; !flat[g] && j < np[g]; j++) {
                    const double *P = pts[g] + 3 * j, *Q = pts[g] + 3 * ((j + 1) % np[g]);
                    if ((same(P, A, 3) && same(Q, B, 3)) || (same(P, B, 3) && same(Q, A, 3)))
                        break;
                }
                if (flat[g] || j == np[g])
                    continue;
                /* e along the edge, w in g's plane from the edge into g, W2 away from f in the flat */
                double e[3], w[3], c[3] = {0, 0, 0}, cf[2] = {0, 0}, E2[2], W2[2];
                for (int m = 0; m < 3 * np[g]; m++)
                    c[m % 3] += pts[g][m] / np[g] - A[m % 3] / np[g];
                for (int m = 0; m < 2 * np[f]; m++)
                    cf[m % 2] += flat[f][m] / np[f];
                direction(B, A, e, 3);
                double s = dot(c, e, 3);
                for (int t = 0; t < 3; t++)
                    c[t] -= s * e[t];
                direction(c, zero, w, 3);
                Bend *bd = &bends[nb++];
                copy2(bd->a, flat[f] + 2 * i);
                copy2(bd->b, flat[f] + 2 * i1);
                direction(bd->b, bd->a, E2, 2);
                W2[0] = -E2[1];
                W2[1] = E2[0];
                if ((cf[0] - bd->a[0]) * W2[0] + (cf[1] - bd->a[1]) * W2[1] > 0)
                    along(W2, W2, -2, W2);
                if (E2[0] * W2[1] - E2[1] * W2[0] > 0)
                    cross(e, w, up[g]);
                else
                    cross(w, e, up[g]);
                bd->theta = acos(fmax(-1, fmin(1, dot(up[f], up[g], 3))));
                bd->up = (dot(w, up[f], 3) > 0) != (flip_bending_dir != 0);
                bd->ba = bd->theta * kfactor * brep[0];
                copy2(bd->w, W2);
                lay(pts[g], np[g], A, e, w, bd->a, E2, W2, bd->ba, flat[g] = keep(2 * np[g] * sizeof(double)));
                cut[f][i] = cut[g][j] = 1;
                order[nlaid++] = g;
            }
        }
    }

    /* The outline's segments [x1, y1, x2, y2]: laid faces' edges but the bends', and each bend's sides. */
    double (*segs)[4] = keep((total + 2 * nb) * sizeof *segs);
    for (int k = 0; k < nlaid; k++)
        for (int f = order[k], i = 0; i < np[f]; i++)
            if (!cut[f][i]) {
                copy2(segs[ns], flat[f] + 2 * i);
                copy2(segs[ns++] + 2, flat[f] + 2 * ((i + 1) % np[f]));
            }
    for (int b = 0; b < nb; b++)
        for (int t = 0; t < 2 && bends[b].ba > 0; t++) {
            copy2(segs[ns], t ? bends[b].b : bends[b].a);
            along(segs[ns], bends[b].w, bends[b].ba, segs[ns] + 2);
            ns++;
        }

    /* Chained end to end, either way round, into loops; the one of largest area is the outer boundary. */
    double **out = keep((ns + 3 * nb + 1) * sizeof(double *)), best = -1;
    char *used = keep(ns);
    int nc = 0, outer = 0;
    for (int s = 0; s < ns; s++) {
        if (used[s])
            continue;
        double *crv = keep((1 + 3 * (ns + 1)) * sizeof(double)), area = 0;
        int m = 2, found = 1;
        used[s] = 1;
        copy2(at(crv, 0), segs[s]);
        copy2(at(crv, 1), segs[s] + 2);
        while (found && !same(at(crv, m - 1), at(crv, 0), 2)) {
            found = 0;
            for (int t = 0; t < 2 * ns && !found; t++)
                if (!used[t / 2] && same(segs[t / 2] + 2 * (t % 2), at(crv, m - 1), 2)) {
                    found = used[t / 2] = 1;
                    copy2(at(crv, m++), segs[t / 2] + 2 - 2 * (t % 2));
                }
        }
        crv[0] = m;
        for (int k = 0; k + 1 < m; k++)
            area += at(crv, k)[0] * at(crv, k + 1)[1] - at(crv, k + 1)[0] * at(crv, k)[1];
        if (fabs(area) > best) {
            best = fabs(area);
            outer = nc;
        }
        out[nc++] = crv;
    }
    for (int b = 0; b < nb && show_bendingLine; b++) {
        out[nc++] = line(&bends[b], 0);
        out[nc++] = line(&bends[b], bends[b].ba);
    }
    for (int b = 0; b < nb && show_fold_line; b++)
        out[nc++] = line(&bends[b], bends[b].ba / 2);
    out[nc] = out[outer];
    *curves = out;
    *no_crvs = nc;

    /* One label a bend, at its fold line's midpoint. */
    if (!show_bending_dir)
        return;
    *text_locX = keep(nb * sizeof(double));
    *text_locY = keep(nb * sizeof(double));
    *bendingDirStr = keep(nb * sizeof(char *));
    for (int b = 0; b < nb; b++) {
        Bend *bd = &bends[b];
        (*text_locX)[b] = (bd->a[0] + bd->b[0] + bd->ba * bd->w[0]) / 2;
        (*text_locY)[b] = (bd->a[1] + bd->b[1] + bd->ba * bd->w[1]) / 2;
        snprintf((*bendingDirStr)[b] = keep(32), 32, "%s %.1f", bd->up ? "UP" : "DOWN", bd->theta * 180 / M_PI);
    }
    *arr_length = nb;
}
