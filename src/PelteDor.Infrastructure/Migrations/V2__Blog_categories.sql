-- Blog categories whose slugs the tax season calendar names, so the home page can pick the
-- season's posts and the blog form offers them.
INSERT INTO categories (name, slug, sort_order) VALUES
    ('부가가치세', 'vat', 1),
    ('연말정산', 'year-end-settlement', 2),
    ('법인세', 'corporate-tax', 3),
    ('종합소득세', 'income-tax', 4),
    ('부동산 세금', 'real-estate-tax', 5)
ON CONFLICT (slug) DO NOTHING;
